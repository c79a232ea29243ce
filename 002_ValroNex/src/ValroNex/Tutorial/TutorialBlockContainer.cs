/*
 * Asset registered globally under two keys. It lists block type names and creates new
 * TutorialBlock instances from them on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using UnityEngine;

namespace ValroNex.Tutorial
{
    [InjectableAsset(InjectableScope.Global, "Tutorial/Match3Tutorials", "Match3Tutorials")]
    [InjectableAsset(InjectableScope.Global, "Tutorial/FarmTutorials", "FarmTutorials")]
    public class TutorialBlockContainer : ScriptableObject
    {
        [SerializeField] private string[] blocks = new string[0];

        public IEnumerable<TutorialBlock> GetTutorialBlocks()
        {
            // A name that Type.GetType cannot resolve is searched for in TutorialBlock's assembly,
            // which throws if absent.
            return blocks.Select(name => (TutorialBlock)Activator.CreateInstance(Type.GetType(name, false) ?? typeof(TutorialBlock).Assembly.GetType(name, true))).ToList();
        }
    }
}
