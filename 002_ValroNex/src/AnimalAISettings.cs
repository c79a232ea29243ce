/*
 * Editor-created settings asset that holds a list of entries. Each entry pairs a string key with
 * an AI tick period and a list of actions. Each action is one ActionType, an optional building
 * type string and a weight.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityEngine;

[CreateAssetMenu(menuName = "ValroNex/Farm/Animal AI Settings", fileName = "AnimalAISettings", order = 1)]
[InjectableAsset(InjectableScope.Global, "AnimalAISettings")]
public class AnimalAISettings : ScriptableObject
{
    [Serializable]
    public enum ActionType
    {
        STAND,
        INTERACT_WITH_BUILDING,
        INTERACT_WITH_ANIMAL,
        INTERACT_WITH_OBJECT,
        WALK_AROUND,
    }

    [Serializable]
    public class ActionInfo
    {
        public ActionType actionType;
        public string buildingType;
        /// <summary>
        /// The inspector slider keeps each weight between 1 and 100.
        /// </summary>
        [Range(1, 100)]
        public float weigth;
    }

    [Serializable]
    public class Info
    {
        public string key;
        public float aiTicksPeriod;
        public List<ActionInfo> actionInfos;
    }

    public List<Info> infos = new List<Info>();
}
