/*
 * Adds five moves to the game state on each call to Process.
 */
namespace ValroNex.Match3.Boosters
{
    public class MovesBooster
    {
        const int countMoves = 5;

        public MovesBooster()
        {

        }

        public void Process(GameState gameState)
        {
            gameState.Moves += countMoves;
        }
    }
}
