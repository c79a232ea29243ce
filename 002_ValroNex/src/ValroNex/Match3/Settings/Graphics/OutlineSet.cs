/*
 * Picks outline sprites for board cells, working in row/column points where a negative first
 * component points up and a negative second one points left. CellOutline pairs two points with a
 * chosen sprite and names the eight unit directions. CellOutlineData describes one outline piece
 * by type, direction and zone. ConvertSideToTransition inspects a piece's four neighbours and,
 * when an opposite pair meets an angle or outer corner in the same zone, rewrites the piece into a
 * transition type with a direction and a transDirection. OutlineSet then maps a direction, plus
 * transDirection for transitions, to one of its inspector-assigned sprites.
 */
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    /// <summary>
    /// Plain value holding two points and a sprite; because it is a struct, each copy is
    /// independent.
    /// </summary>
    public struct CellOutline
    {
        public Point position;
        public Point offset;
        public Sprite sprite;

        public CellOutline(Point position, Point offset, Sprite sprite)
        {
            this.position = position;
            this.offset = offset;
            this.sprite = sprite;
        }

        /// <summary>
        /// Each property builds a new Point on every access. Up (-1, 0) and Left (0, -1) are the
        /// directions GetSideSprite maps to the up and left sprites.
        /// </summary>
        public static Point Up { get { return new Point(-1, 0); } }
        public static Point Down { get { return new Point(1, 0); } }
        public static Point Left { get { return new Point(0, -1); } }
        public static Point Right { get { return new Point(0, 1); } }

        /// <summary>
        /// Diagonals combine the side values component by component, e.g. TopRight (-1, 1) joins
        /// Up's row and Right's column, and GetAngleSprite resolves it to upRight because xs = -1
        /// &lt;= ys = 1.
        /// </summary>
        public static Point TopLeft { get { return new Point(-1, -1); } }
        public static Point TopRight { get { return new Point(-1, 1); } }
        public static Point BottomLeft { get { return new Point(1, -1); } }
        public static Point BottomRight { get { return new Point(1, 1); } }
    }

    /// <summary>
    /// type decides which kind of outline sprite applies, direction picks the sprite within that
    /// kind, and position is the zone compared by the transit tests. transDirection stays zero
    /// until ConvertSideToTransition sets it for a transition type.
    /// </summary>
    public struct CellOutlineData
    {
        public CellOutlineType type;
        public Point direction;
        public Point transDirection;
        public CellOutlineZone position;

        /// <summary>
        /// transDirection has no parameter and is set to Point.Zero because a struct constructor
        /// must assign every field before it returns.
        /// </summary>
        public CellOutlineData(CellOutlineType type, Point direction, CellOutlineZone position)
        {
            this.type = type;
            this.direction = direction;
            transDirection = Point.Zero;
            this.position = position;
        }

        public bool isEmpty
        {
            get { return type == CellOutlineType.None; }
        }

        public bool isSide
        {
            get { return type == CellOutlineType.Side; }
        }

        public bool isAngle
        {
            get { return type == CellOutlineType.Angle; }
        }

        public bool isOuter
        {
            get { return type == CellOutlineType.Outer; }
        }

        public bool isAngleToSide
        {
            get { return type == CellOutlineType.AngleToSide; }
        }

        public bool isOuterToSide
        {
            get { return type == CellOutlineType.OuterToSide; }
        }

        public bool isOuterToAngle
        {
            get { return type == CellOutlineType.OuterToAngle; }
        }

        /// <summary>
        /// Returns -1 when a is the outer piece and b the angle, 1 for the reverse, and 0
        /// otherwise, including when the zones differ; the sign records which side of the pair
        /// holds the outer piece.
        /// </summary>
        public static int OuterToAngleTransit(CellOutlineData a, CellOutlineData b)
        {
            if (a.position == b.position)
            {
                if (a.isOuter && b.isAngle)
                    return -1;
                if (a.isAngle && b.isOuter)
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// -1 when a is an angle next to a non-empty b whose type is declared no later than Outer
        /// in CellOutlineType, and 1 for the mirror case. The a-side test runs first, so when both
        /// sides qualify the result is -1.
        /// </summary>
        public static int AngleTransit(CellOutlineData a, CellOutlineData b)
        {
            if (a.position == b.position)
            {
                if (a.isAngle && !b.isEmpty && b.type <= CellOutlineType.Outer)
                    return -1;
                if (b.isAngle && !a.isEmpty && a.type <= CellOutlineType.Outer)
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Same shape as AngleTransit with Outer in place of Angle. An outer piece next to an angle
        /// also scores here, but ConvertSideToTransition tests the outer-to-angle scores first, so
        /// that pairing never reaches the OuterToSide branch.
        /// </summary>
        public static int OuterTransit(CellOutlineData a, CellOutlineData b)
        {
            if (a.position == b.position)
            {
                if (a.isOuter && !b.isEmpty && b.type <= CellOutlineType.Outer)
                    return -1;
                if (b.isOuter && !a.isEmpty && a.type <= CellOutlineType.Outer)
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// left/right and down/up are the opposite neighbour pairs. Each pair is scored by the
        /// three transit tests, and the first non-zero family, in the order outer-to-angle, angle,
        /// outer, decides the new type. current's own type is not checked, and when no pair
        /// qualifies the copy is returned unchanged, with current's transDirection.
        /// </summary>
        public static CellOutlineData ConvertSideToTransition(CellOutlineData current, CellOutlineData left, CellOutlineData right, CellOutlineData down, CellOutlineData up)
        {
            // Struct assignment copies, so current itself is never modified.
            CellOutlineData transit = current;
            int leftRightOuterAngle = OuterToAngleTransit(left, right);
            int downUpOuterAngle = OuterToAngleTransit(down, up);
            int leftRightAngle = AngleTransit(left, right);
            int downUpAngle = AngleTransit(down, up);
            int leftRightOuter = OuterTransit(left, right);
            int downUpOuter = OuterTransit(down, up);

            // Both pairs can border an outer piece, but only one may drive the result, picked by
            // the dominant axis of current.direction. For direction (-1, 0), |x| = 1 > |y| = 0
            // clears downUpOuter and the left/right pair is used; ties, including (0, 0), keep
            // down/up.
            if (leftRightOuter != 0 && downUpOuter != 0)
            {
                if (Mathf.Abs(current.direction.x) > Mathf.Abs(current.direction.y))
                    downUpOuter = 0;
                else
                    leftRightOuter = 0;
            }

            // Only the outer scores were narrowed to one pair above; if both pairs score for
            // outer-to-angle or for angle, the branches below prefer the left/right pair.
            bool outerAngleTransit = leftRightOuterAngle != 0 || downUpOuterAngle != 0;
            bool angleTransit = leftRightAngle != 0 || downUpAngle != 0;
            bool outerTransit = leftRightOuter != 0 || downUpOuter != 0;

            if (outerAngleTransit)
            {
                transit.type = CellOutlineType.OuterToAngle;
                // Example: left is Outer and right is Angle in one zone, so leftRightOuterAngle =
                // -1; the direction comes from left, the outer piece, and transDirection = 1 *
                // Point.Up. A score of 1 takes right's direction and gives -1 * Point.Up.
                if (leftRightOuterAngle != 0)
                {
                    transit.direction = leftRightOuterAngle != -1 ? right.direction : left.direction;
                    // Scores from the left/right pair always yield a multiple of Point.Up and
                    // scores from down/up a multiple of Point.Right, in all three branches.
                    transit.transDirection = -leftRightOuterAngle * Point.Up;
                }
                else
                {
                    transit.direction = downUpOuterAngle != -1 ? up.direction : down.direction;
                    transit.transDirection = -downUpOuterAngle * Point.Right;
                }
            }
            else if (angleTransit)
            {
                // Unlike the two outer branches, the score is not negated here, so a -1 gives -1 *
                // Point.Up where the outer branches would give +1 * Point.Up.
                transit.type = CellOutlineType.AngleToSide;
                if (leftRightAngle != 0)
                {
                    // The direction is copied from whichever neighbour is the angle: left or down
                    // for -1, right or up for 1.
                    transit.direction = leftRightAngle != -1 ? right.direction : left.direction;
                    transit.transDirection = leftRightAngle * Point.Up;
                }
                else
                {
                    transit.direction = downUpAngle != -1 ? up.direction : down.direction;
                    transit.transDirection = downUpAngle * Point.Right;
                }
            }
            else if (outerTransit)
            {
                transit.type = CellOutlineType.OuterToSide;
                if (leftRightOuter != 0)
                {
                    transit.direction = leftRightOuter != -1 ? right.direction : left.direction;
                    transit.transDirection = -leftRightOuter * Point.Up;
                }
                else
                {
                    transit.direction = downUpOuter != -1 ? up.direction : down.direction;
                    transit.transDirection = -downUpOuter * Point.Right;
                }
            }
            return transit;
        }
    }

    /// <summary>
    /// Inspector-filled sprite table holding one sprite per outline kind and orientation; the
    /// getters decode a direction Point by the signs of its two components.
    /// </summary>
    [System.Serializable]
    public class OutlineSet
    {
        [Header("Sides")]
        [SerializeField]
        private Sprite up;

        [SerializeField]
        private Sprite down;

        [SerializeField]
        private Sprite left;

        [SerializeField]
        private Sprite right;

        [Header("Angles")]
        [SerializeField]
        private Sprite upLeft;

        [SerializeField]
        private Sprite upRight;

        [SerializeField]
        private Sprite downLeft;

        [SerializeField]
        private Sprite downRight;

        [Header("Outer Angles")]
        [SerializeField]
        private Sprite upLeftOuter;

        [SerializeField]
        private Sprite upRightOuter;

        [SerializeField]
        private Sprite downLeftOuter;

        [SerializeField]
        private Sprite downRightOuter;

        /// <summary>
        /// Each diagonal has two sprites here, and GetAngleToSideSprite chooses between them by its
        /// horSide flag.
        /// </summary>
        [Header("Angles To Side")]
        [SerializeField]
        private Sprite upLeftRight;

        [SerializeField]
        private Sprite upLeftDown;

        [SerializeField]
        private Sprite upRightLeft;

        [SerializeField]
        private Sprite upRightDown;

        [SerializeField]
        private Sprite downLeftRight;

        [SerializeField]
        private Sprite downLeftUp;

        [SerializeField]
        private Sprite downRightLeft;

        [SerializeField]
        private Sprite downRightUp;

        [Header("Outer Angles To Side")]
        [SerializeField]
        private Sprite upLeftOuterLeft;

        [SerializeField]
        private Sprite upLeftOuterUp;

        [SerializeField]
        private Sprite upRightOuterRight;

        [SerializeField]
        private Sprite upRightOuterUp;

        [SerializeField]
        private Sprite downLeftOuterLeft;

        [SerializeField]
        private Sprite downLeftOuterDown;

        [SerializeField]
        private Sprite downRightOuterRight;

        [SerializeField]
        private Sprite downRightOuterDown;

        [Header("Outer Angles To Angles")]
        [SerializeField]
        private Sprite upLeftOuterAngleLeft;

        [SerializeField]
        private Sprite upLeftOuterAngleUp;

        [SerializeField]
        private Sprite upRightOuterAngleRight;

        [SerializeField]
        private Sprite upRightOuterAngleUp;

        [SerializeField]
        private Sprite downLeftOuterAngleLeft;

        [SerializeField]
        private Sprite downLeftOuterAngleDown;

        [SerializeField]
        private Sprite downRightOuterAngleRight;

        [SerializeField]
        private Sprite downRightOuterAngleDown;

        /// <summary>
        /// Accepts only directions along one axis: equal magnitudes, which covers (0, 0) and
        /// diagonals, give null, as do mixed ones such as (1, 2). Only the sign matters, so (0, 3)
        /// returns right just as (0, 1) does.
        /// </summary>
        public Sprite GetSideSprite(Point dir)
        {
            int x = Mathf.Abs(dir.x);
            int y = Mathf.Abs(dir.y);
            // Zero counts as positive in these sign values.
            int xs = dir.x < 0 ? -1 : 1;
            int ys = dir.y < 0 ? -1 : 1;
            if (x == y)
                return null;

            if (x == 0)
                return ys <= 0 ? left : right;
            if (y == 0)
                return xs <= 0 ? up : down;
            return null;
        }

        /// <summary>
        /// Needs |x| == |y|. Matching signs give upLeft for (-1, -1) and downRight for (1, 1);
        /// mixed signs give upRight for (-1, 1) and downLeft for (1, -1). Since zero counts as
        /// positive, (0, 0) passes the check and returns downRight.
        /// </summary>
        public Sprite GetAngleSprite(Point dir)
        {
            int x = Mathf.Abs(dir.x);
            int y = Mathf.Abs(dir.y);
            int xs = dir.x < 0 ? -1 : 1;
            int ys = dir.y < 0 ? -1 : 1;
            if (x != y)
                return null;
            
            if (xs == ys)
                return xs <= 0 ? upLeft : downRight;
            else
                return xs <= ys ? upRight : downLeft;
        }

        /// <summary>
        /// Same decoding as GetAngleSprite, returning the outer corner sprites instead.
        /// </summary>
        public Sprite GetOuterAngleSprite(Point dir)
        {
            int x = Mathf.Abs(dir.x);
            int y = Mathf.Abs(dir.y);
            int xs = dir.x < 0 ? -1 : 1;
            int ys = dir.y < 0 ? -1 : 1;
            if (x != y)
                return null;

            if (xs == ys)
                return xs <= 0 ? upLeftOuter : downRightOuter;
            else
                return xs <= ys ? upRightOuter : downLeftOuter;
        }

        /// <summary>
        /// dir picks one of four diagonals as in GetAngleSprite, and horSide, true only when
        /// transDir has zero x and non-zero y, picks between that diagonal's two sprites. Example:
        /// dir (1, 1) with transDir (0, -1) gives horSide true and downRightLeft; with (-1, 0) or
        /// (0, 0) it gives downRightUp.
        /// </summary>
        public Sprite GetAngleToSideSprite(Point dir, Point transDir)
        {
            int x = Mathf.Abs(dir.x);
            int y = Mathf.Abs(dir.y);
            int xs = dir.x < 0 ? -1 : 1;
            int ys = dir.y < 0 ? -1 : 1;
            bool horSide = transDir.x == 0 && transDir.y != 0;
            if (x != y)
                return null;

            if (xs == ys)
            {
                if (xs > 0)
                    return !horSide ? downRightUp : downRightLeft;
                else
                    return !horSide ? upLeftDown : upLeftRight;
            }
            else
            {
                // Mixed signs with xs > ys means xs = 1 and ys = -1, the (1, -1) diagonal.
                if (xs > ys)
                    return !horSide ? downLeftUp : downLeftRight;
                else
                    return !horSide ? upRightDown : upRightLeft;
            }
        }

        /// <summary>
        /// Same selection as GetAngleToSideSprite; for the (1, 1) diagonal, horSide true gives
        /// downRightOuterRight and false gives downRightOuterDown.
        /// </summary>
        public Sprite GetOuterAngleToSideSprite(Point dir, Point transDir)
        {
            int x = Mathf.Abs(dir.x);
            int y = Mathf.Abs(dir.y);
            int xs = dir.x < 0 ? -1 : 1;
            int ys = dir.y < 0 ? -1 : 1;
            bool horSide = transDir.x == 0 && transDir.y != 0;
            if (x != y)
                return null;

            if (xs == ys)
            {
                if (xs > 0)
                    return !horSide ? downRightOuterDown : downRightOuterRight;
                else
                    return !horSide ? upLeftOuterUp : upLeftOuterLeft;
            }
            else
            {
                if (xs > ys)
                    return !horSide ? downLeftOuterDown : downLeftOuterLeft;
                else
                    return !horSide ? upRightOuterUp : upRightOuterRight;
            }
        }

        /// <summary>
        /// Same decoding again, over the Outer Angles To Angles group.
        /// </summary>
        public Sprite GetOuterAngleToAngleSprite(Point dir, Point transDir)
        {
            int x = Mathf.Abs(dir.x);
            int y = Mathf.Abs(dir.y);
            int xs = dir.x < 0 ? -1 : 1;
            int ys = dir.y < 0 ? -1 : 1;
            bool horSide = transDir.x == 0 && transDir.y != 0;
            if (x != y)
                return null;

            if (xs == ys)
            {
                if (xs > 0)
                    return !horSide ? downRightOuterAngleDown : downRightOuterAngleRight;
                else
                    return !horSide ? upLeftOuterAngleUp : upLeftOuterAngleLeft;
            }
            else
            {
                if (xs > ys)
                    return !horSide ? downLeftOuterAngleDown : downLeftOuterAngleLeft;
                else
                    return !horSide ? upRightOuterAngleUp : upRightOuterAngleRight;
            }
        }
    }
}
