/*
 * Serializable level data for a wall, copied field by field into an Obstacle by its settings
 * constructor.
 */
namespace ValroNex.Match3.Settings
{
    [System.Serializable]
    public class ObstacleSettings
    {
        public Point begin;
        public Point end;
        public int value;
        public bool inverse;

        public ObstacleSettings(Point begin, Point end, int value, bool inverse = false)
        {
            this.begin = begin;
            this.end = end;
            this.value = value;
            this.inverse = inverse;
        }

        public Direction Direction
        {
            get
            {
                // Uses the same rule as Obstacle, but falls back to Down when neither component of
                // the vector is zero.
                Direction direct = Direction.Down;
                Point directionVector = end - begin;
                if (directionVector.x == 0)
                    direct = directionVector.y <= 0 ? Direction.Down : Direction.Up;
                else if (directionVector.y == 0)
                    direct = directionVector.x > 0 ? Direction.Right : Direction.Left;
                return direct;
            }
        }

        public bool HasPoint(Point point)
        {
            return (begin == point) || (end == point);
        }

        public bool HasPoints(Point from, Point to)
        {
            return (begin == from && end == to) || (begin == to && end == from);
        }

        /// <summary>
        /// Null never matches. Otherwise endpoints match in either order.
        /// </summary>
        public bool HasSamePoints(ObstacleSettings obs)
        {
            if (obs == null)
                return false;

            return HasPoints(obs.begin, obs.end);
        }
    }
}
