/*
 * Wish editor drawing: header, read and write views, and a sameness check.
 */
using UnityEngine;

namespace ValroNex.Wishes.Sequence
{
    public interface WishEditor
    {
        void DrawHeader(Rect rect, Rect headerRect);
        void DrawToRead(Rect rect);
        void DrawToWrite(Rect rect);

        bool AreSame(WishEditor other);
    }
}
