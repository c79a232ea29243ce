/*
 * Starts a vertical line explosion: calls CollectCoinIfWin, then plays the vertical activation for
 * the stored bonus type, notifying the animal and playing the line bonus sound as it starts.
 */
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
  public class StartExplosionVertical : StartExplosion
  {    
    /// <summary>
    /// Its type selects the vertical activation.
    /// </summary>
    protected BaseChip bonus;
    
    public StartExplosionVertical (Point explosionStart, BaseChip bonus, Point[] lineExceptStart)
      :base(explosionStart, lineExceptStart)
    {
      this.bonus = bonus;
    }

    public override void Animate(ViewController view)
    {
      CollectCoinIfWin ();
      view.ActivateVerticalBonus (explosionStart, bonus.Type, AddDelays)
        .OnStart (Animal.OnLineExplosion)
        .OnStart (PlayLineBonusSound);
    }

    private void PlayLineBonusSound()
    {
      audioManager.PlaySound ("line_bonus_remove", false);
    }
  }
}
