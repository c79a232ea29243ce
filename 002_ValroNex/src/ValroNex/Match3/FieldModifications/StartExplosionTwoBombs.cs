/*
 * Reuses the bomb explosion setup and only replaces its animation with the double area effect for
 * the bonus type, notifying the animal as it starts.
 */
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
  public class StartExplosionTwoBombs : StartExplosionBomb
  {
    public StartExplosionTwoBombs(Point explosionStart, BaseChip bonus, BaseChip child, Point[] lineExceptStart)
      : base (explosionStart, bonus, child, lineExceptStart)
    {     
    }

    public override void Animate(ViewController view)
    {
      view.ActivateDoubleAOE (explosionStart, bonus.Type, AddDelays)
        .OnStart (Animal.OnBonusCombination);
    }
  }
}
