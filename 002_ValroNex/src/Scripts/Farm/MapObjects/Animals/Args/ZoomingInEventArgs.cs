/*
 * Event data for zooming in. It carries the WishInteractor given to the constructor, and the
 * interactor cannot be replaced afterwards.
 */
using System;
using ValroNex.Wishes;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class ZoomingInEventArgs : EventArgs
    {
        public ZoomingInEventArgs(WishInteractor interactor)
        {
            Interactor = interactor;
        }

        public WishInteractor Interactor { get; private set; }
    }
}
