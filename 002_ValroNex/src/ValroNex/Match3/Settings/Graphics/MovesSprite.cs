/*
 * Serializable struct so Unity can save one ChipType paired with one Sprite.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    [Serializable]
    public struct MovesSprite
    {
        [SerializeField] public ChipType type;
        [SerializeField] public Sprite sprite;
    }
}
