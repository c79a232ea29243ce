/*
 * A wall between two cells, with hit points in value. Its direction is worked out once, in each
 * constructor, from end minus begin. Hit lowers value, and the wall is solid while value stays
 * above zero.
 */
using ValroNex.Match3.Settings;

namespace ValroNex.Match3
{
    public class Obstacle
    {
        private Point begin;
        private Point end;
        private int value;
        private Direction direction;

        private Point directionVector;
        private bool inverse;

        public Obstacle(Point begin, Point end, int value)
        {
            this.begin = begin;
            this.end = end;
            this.value = value;
            GetDirection();
        }

        public Obstacle(ObstacleSettings set)
        {
            this.begin = set.begin;
            this.end = set.end;
            this.value = set.value;
            this.inverse = set.inverse;
            GetDirection();
        }

        private void GetDirection()
        {
            // For example, begin (3,4) and end (3,5) give (0,1), which is Up. A zero vector gives
            // Down. If both components are non-zero, direction keeps the enum's default.
            directionVector = end - begin;

            if (directionVector.x == 0)
                direction = directionVector.y <= 0 ? Direction.Down : Direction.Up;
            else if (directionVector.y == 0)
                direction = directionVector.x > 0 ? Direction.Right : Direction.Left;
        }

        public Point Begin { get { return begin; } }
        public Point End { get { return end; } }
        public int Value { get { return value; } }
        public bool IsSolid { get { return value > 0; } }
        public bool IsBroken { get { return value <= 0; } }
        public Direction Direction { get { return direction; } }
        public bool IsInversed { get { return inverse; } }

        public bool HasPoint(Point point)
        {
            return (begin == point) || (end == point);
        }

        /// <summary>
        /// The order of the endpoints does not matter.
        /// </summary>
        public bool IsBetweenPoints(Point one, Point two)
        {
            return (begin == one && end == two) || (begin == two && end == one);
        }

        public void Hit(int hit = 1)
        {
            // The value is not clamped, so it can go below zero. IsBroken stays true either way.
            value -= hit;
        }
    }
}
