/*
 * Stores a list of moves as a Unity asset that can be created from the Create menu; each move is
 * an ordered list of Points. Callers add, delete, read or replace moves by index, or export all of
 * them as a jagged array. Index arguments go straight to List, so out-of-range values throw.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValroNex.Match3.PossibleMoves
{
    [CreateAssetMenu(fileName = "NewMovesPattern", menuName = "ValroNex/Match3/MovesPattern")]
    public class MovesPatternAsset : ScriptableObject
    {
        [SerializeField]
        List<Move> moves = new List<Move>();

        public void AddMove(Point[] points)
        {
            Move move = new Move(points);
            this.moves.Add(move);
        }

        public void DeleteMove(int index)
        {
            this.moves.RemoveAt(index);
        }

        public int MoveCount => this.moves.Count;

        public Point[] this[int index]
        {
            get
            {
                // ToArray returns a copy, so editing the returned array leaves the stored move
                // unchanged.
                var list = this.moves[index].points;
                return list.ToArray();
            }

            set
            {
                // The setter refills the existing Move through SetPoints, so the move keeps its
                // index and its object.
                var move = this.moves[index];
                move.SetPoints(value);
            }
        }

        public Point[][] ToJaggedArray()
        {
            int moveCount = this.MoveCount;

            Point[][] result = new Point[moveCount][];

            // Each inner array is a new copy sized to its own move. For example, moves with 3 and
            // 4 points give a result of length 2 with inner lengths 3 and 4.
            for (int moveIndex = 0; moveIndex < moveCount; moveIndex++)
            {
                var move = this.moves[moveIndex];
                var movePointCount = move.points.Count;
                result[moveIndex] = new Point[movePointCount];

                for (int pointIndex = 0; pointIndex < movePointCount; pointIndex++)
                {
                    result[moveIndex][pointIndex] = move.points[pointIndex];
                }
            }

            return result;
        }

        [System.Serializable]
        class Move
        {
            [SerializeField]
            public List<Point> points;

            /// <summary>
            /// Creating the empty list here makes sure points is non-null before the array
            /// constructor calls AddRange on it.
            /// </summary>
            public Move() : base()
            {
                this.points = new List<Point>();
            }

            public Move(Point[] newPoints) : this()
            {
                this.points.AddRange(newPoints);
            }

            public void SetPoints(Point[] newPoints)
            {
                this.points.Clear();
                this.points.AddRange(newPoints);
            }
        }
    }
}
