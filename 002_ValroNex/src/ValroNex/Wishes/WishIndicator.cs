/*
 * Wish indicator contract: a position, attention and heart sprites, large or small icons with text
 * and optional completion callbacks, and hiding.
 */
using UnityEngine;
using System;

namespace ValroNex.Wishes
{
    public interface WishIndicator
    {
        Vector3 Position { get; }

        void ShowAttentionSprite();
        void ShowHeartSprite();
        void ShowIconWithText(Sprite wish, string text, bool resizeAfter, Action OnComplete = null);
        void ShowIconSmall(Sprite wish, Action OnComplete = null, string text = "");
        void Hide();
    }
}
