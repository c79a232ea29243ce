/*
 * An animation contract: Execute takes the Action it calls once the animation is finished.
 */
using System;

namespace ValroNex.AnimationQueue
{
    public interface AbstractAnimation
    {
        void Execute(Action finishAnimation);
    }
}
