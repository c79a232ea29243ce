/*
 * Layout helpers on Rect: split a rect into weighted pieces along one axis with gaps, cut a strip
 * off one side, shrink by borders, and enclose two rects. Rect is a struct, so every method works
 * on a copy and returns new values, leaving the caller's rect unchanged.
 */
using System;
using UnityEngine;

namespace ValroNex.Extensions
{
    public static class RectExtention
    {
        /// <summary>
        /// Every weight is 1, so the pieces share the width evenly.
        /// </summary>
        public static Rect[] SplitHorizontally(this Rect rect, int pieces, int space = 0)
        {
            var weights = new int[pieces];
            for (int i = 0; i < pieces; i++)
            {
                weights[i] = 1;
            }
            return rect.SplitHorizontally(weights, space);
        }

        public static Rect[] SplitHorizontally(this Rect rect, int[] weights, int space = 0)
        {
            var rects = new Rect[weights.Length];
            // Pieces are laid out left to right from rect.x, and each loses space from its width.
            // The last piece gets that space back, so the row ends flush with the rect. With width
            // 100, weights {1, 1} and space 4, the unit is 50 and the pieces sit at x 0 and 50
            // with widths 46 and 50.
            var weightsUnit = CalculateWeightsUnit(rect.width, weights);

            float x = 0;
            for (int i = 0; i < rects.Length; i++)
            {
                // Widths are truncated to whole units: width 100 in three equal pieces gives a
                // unit of 33.33 and widths of 33.
                var weightedWidth = (int)(weightsUnit * weights[i]);
                rects[i] = new Rect(rect.x + x, rect.y, weightedWidth - space, rect.height);
                x += weightedWidth;
            }
            // With no weights the array is empty, and the non-finite unit from dividing by zero is
            // never used.
            if (rects.Length > 0)
            {
                rects[rects.Length - 1].width += space;
            }
            return rects;
        }

        public static Rect[] SplitVertically(this Rect rect, int pieces, int space = 0)
        {
            var weights = new int[pieces];
            for (int i = 0; i < pieces; i++)
            {
                weights[i] = 1;
            }
            return rect.SplitVertically(weights, space);
        }

        /// <summary>
        /// Same layout as SplitHorizontally but along y, top to bottom, and the heights stay
        /// fractional.
        /// </summary>
        public static Rect[] SplitVertically(this Rect rect, int[] weights, int space = 0)
        {
            var rects = new Rect[weights.Length];
            var weightsUnit = CalculateWeightsUnit(rect.height, weights);

            float y = 0;
            for (int i = 0; i < rects.Length; i++)
            {
                var weightedHeight = weightsUnit * weights[i];
                rects[i] = new Rect(rect.x, rect.y + y, rect.width, weightedHeight - space);
                y += weightedHeight;
            }

            if (rects.Length > 0)
            {
                rects[rects.Length - 1].height += space;
            }
            return rects;
        }

        private static float CalculateWeightsUnit(float length, int[] weights)
        {
            float sum = 0.0f;
            foreach (var weight in weights)
                sum += weight;

            return length / sum;
        }
        /// <summary>
        /// Cut the left part from rect by length
        /// </summary>
        /// <param name="rect">Original rect</param>
        /// <returns>0 - Rect from left, 1 - original rect</returns>
        public static Rect[] CutFromLeft (this Rect rect, float length, int space = 0)
        {
            // With x 0, width 100, length 30 and space 5, the cut is at x 0 with width 30, and the
            // rest starts at x 35 with width 65.
            var left = new Rect(rect.x, rect.y, length, rect.height);
            rect.x += left.width + space;
            rect.width -= left.width + space;

            return new Rect[] { left, rect };
        }

        /// <summary>
        /// Cut the top part from rect by length
        /// </summary>
        /// <param name="rect">Original rect</param>
        /// <returns>0 - Rect from top, 1 - original rect</returns>
        public static Rect[] CutFromTop (this Rect rect, float length, int space = 0)
        {
            var top = new Rect(rect.x, rect.y, rect.width, length);
            rect.y += top.height + space;
            rect.height -= top.height + space;

            return new Rect[] { top, rect };
        }

        /// <summary>
        /// Cut the bottom part from rect by length
        /// </summary>
        /// <param name="rect">Original rect</param>
        /// <returns>0 - Rect from bottom, 1 - original rect</returns>
        public static Rect[] CutFromBottom (this Rect rect, float length, int space = 0)
        {
            // The bottom strip sits against yMax. The rest keeps its y and loses length plus space
            // in height, so height 100, length 20 and space 5 give a strip at y 80 and a rest 75
            // high.
            var bottom = new Rect(rect.x, rect.yMax - length, rect.width, length);
            rect.height -= bottom.height + space;

            return new Rect[] { bottom, rect };
        }

        /// <summary>
        /// Cut the right part from rect by length
        /// </summary>
        /// <param name="rect">Original rect</param>
        /// <returns>0 - Rect from Right, 1 - original rect</returns>
        public static Rect[] CutFromRight (this Rect rect, float length, int space = 0)
        {
            var right = new Rect(rect.x + rect.width - length, rect.y, length, rect.height);
            // The rest keeps its x and loses length plus space in width.
            rect.width -= right.width + space;

            return new Rect[] { right, rect };
        }

        public static Rect LeftoverCutFromRight (this Rect rect, float length, int space = 0)
        {
            return CutFromRight(rect, length, space)[1];
        }

        public static Rect LeftoverCutFromLeft (this Rect rect, float length, int space = 0)
        {
            return CutFromLeft(rect, length, space)[1];
        }

        public static Rect CutBorder (this Rect rect, float border)
        {
            return rect.CutBorder(border, border, border, border);
        }

        /// <summary>
        /// border.x trims left and right, and border.y trims top and bottom.
        /// </summary>
        public static Rect CutBorder (this Rect rect, Vector2 border)
        {
            return rect.CutBorder(border.x, border.x, border.y, border.y);
        }

        public static Rect CutBorder (this Rect rect, float left, float right, float top, float bottom)
        {
            return new Rect(rect.x + left, rect.y + top, rect.width - left - right, rect.height - top - bottom);
        }

        /// <summary>
        /// Returns the smallest rect that contains both: (0, 0, 10, 10) and (5, 5, 10, 10) give (0,
        /// 0, 15, 15).
        /// </summary>
        public static Rect Consolidate(this Rect rect, Rect other)
        {
            return Rect.MinMaxRect(
                Math.Min(rect.xMin, other.xMin),
                Math.Min(rect.yMin, other.yMin),
                Math.Max(rect.xMax, other.xMax),
                Math.Max(rect.yMax, other.yMax));
        }
    }
}
