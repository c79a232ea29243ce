/*
 * Screen input events for click, drag start, drag and drag finish, each carrying a Point.
 */
using System;

namespace ValroNex.Match3.View
{
	public interface InputHandler
    {
        event Action<Point> OnScreenClicked;
        event Action<Point> OnScreenDragStarted;
        event Action<Point> OnScreenDragFinished;
        event Action<Point> OnScreenDrag;
    }
}
