/*
 * After the base animation, plays the horizontal and the vertical activation at the same point
 * with the same delays, so both lines run together. The animal callback and the sound are tied
 * only to the horizontal one.
 */
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
  public class StartExplosionTwoLines : StartExplosion
  {
    public StartExplosionTwoLines(Point explosionStart, BaseChip bonus, Point[] lineExceptStart)
      : base (explosionStart, lineExceptStart)
    {      
    }

    public override void Animate (ViewController view)
    {
      base.Animate (view);
      view.ActivateHorizontalBonus (explosionStart, baseChip, AddDelays)
        .OnStart (Animal.OnBonusCombination)
        .OnStart (PlaySound);
      view.ActivateVerticalBonus (explosionStart, baseChip.Type, AddDelays);
    }

    void PlaySound()
    {
      audioManager.PlaySound ("two_line_bonuses", false);
    }
  }
}
