/*
 * Four directions plus None, with Down as zero and None as four.
 */
namespace ValroNex
{
    public enum Direction
    {
        Down = 0,
        Up = 1,
        Left = 2,
        Right = 3,
        None = 4,
    }
}
