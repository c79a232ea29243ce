/*
 * Starts a horizontal line explosion: calls CollectCoinIfWin, then plays the horizontal
 * activation, notifying the animal of a line explosion and playing the line bonus sound as it
 * starts.
 */
using System.Linq;
using System.Collections.Generic;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
  public class StartExplosionHorizontal : StartExplosion
  {    
    /// <summary>
    /// The point sequence is turned into an array for the base constructor.
    /// </summary>
    public StartExplosionHorizontal (Point explosionStart, IEnumerable<Point> lineExceptStart)
      : base (explosionStart, lineExceptStart.ToArray ())
    {     
    }

    public override void Animate(ViewController view)
    {      
      CollectCoinIfWin ();
      view.ActivateHorizontalBonus (explosionStart, baseChip, AddDelays)
        .OnStart(Animal.OnLineExplosion)
        .OnStart(PlayLineBonusSound);
    }

    private void PlayLineBonusSound()
    {
      audioManager.PlaySound ("line_bonus_remove", false);
    }
  }
}
