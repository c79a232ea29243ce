/*
 * Builds an animation sequence from states with repeat counts, timed intervals and callbacks, and
 * plays it. Handlers for kill and for completion are set separately.
 */
using System;

using ValroNex.Farm.Animals;

namespace ValroNex.Farm.MapObjects.Animals
{
  public interface AnimalAnimationSequence
  {
    void Play();
    /// <summary>
    /// playbackNumber defaults to 1, so each added state plays once unless a count is given.
    /// </summary>
    void AddAnimation( AnimalAnimatorState state, int playbackNumber = 1 );
    void AddInterval( float time );
    void AddCallback( Action callback );
    
    void SetOnKill( Action onKill );
    void SetOnComplete( Action onComplete );
  }
}
