/*
 * Tracks one daily bonus play: a playing flag, a start call, progress with a finish callback, and
 * a finish call with a success flag.
 */
using System;

namespace ValroNex.Farm.DailyBonus
{
  public interface DailyBonusPlayingHandler
  {
    bool IsPlaying { get; }

    void OnPlayingStarted();

    void OnPlayingProgress( Action onFinish );

    void OnPlayingFinished( bool success );
  }
}
