/*
 * Damages walls on a hit cell when the hit comes from a bonus. It works out the line from the
 * instigator to the cell. Each wall at that cell whose direction is parallel to the line gets a
 * HitObstacle.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
    public class ObstacleMechanic : AbstractPositionMechanic
    {
        public ObstacleMechanic(AddModification addModification) : base(addModification)
        {
        }

        protected override bool NeedProcess(Field field, Point position, ProcessInfo info)
        {
            var instigatorBonusType = info.InstigatorChip.BonusType;
            var combinationBonusType = info.CombinationChip.BonusType;
            // At least one of the two chips must carry a bonus. Plain matches never damage walls.
            return field.HasObstacles(position) &&
                (instigatorBonusType != ChipBonusType.None || combinationBonusType != ChipBonusType.None);
        }

        protected override void Process(Field field, Point position, ProcessInfo info, int? chipsRemoved = null)
        {
            var obstacles = field.GetObstacles(position);
            var currentDirection = GetDirection(position, info);
            foreach(var obstacle in obstacles)
            {
                if(IsParallel(currentDirection, obstacle.Direction))
                {
                    HitObstacle module = new HitObstacle(obstacle);
                    AddModification(module, field);
                }
            }
        }

        private Direction GetDirection(Point point, ProcessInfo info)
        {
            // For example, instigator (2,2) and cell (2,5) give delta (0,3), which is Up. Cell
            // (0,2) gives Left, and any diagonal gives None. A zero delta falls through to Left.
            Point delta = point - info.InstigatorPoint;
            if (delta.x != 0 && delta.y != 0)
                return Direction.None;

            if (System.Math.Abs(delta.y) > System.Math.Abs(delta.x))
                return delta.y <= 0 ? Direction.Down : Direction.Up;

            return (delta.x > 0) ? Direction.Right : Direction.Left;
        }

        /// <summary>
        /// Same or opposite directions count as parallel. Any other left value, including None,
        /// returns true, so a diagonal hit damages every wall at the cell.
        /// </summary>
        private bool IsParallel(Direction left, Direction right)
        {
            if (left == right)
                return true;

            switch (left)
            {
                case Direction.Down: return right == Direction.Up;
                case Direction.Up: return right == Direction.Down;
                case Direction.Left: return right == Direction.Right;
                case Direction.Right: return right == Direction.Left;
            }

            return true;
        }
    }
}
