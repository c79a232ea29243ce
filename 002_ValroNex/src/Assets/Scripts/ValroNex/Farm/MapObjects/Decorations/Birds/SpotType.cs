/*
 * Bird spot kinds numbered 1 to 4; no member has the default value 0.
 */
namespace ValroNex.Farm.MapObjects.Decorations.Birds
{

  public enum SpotType
  {
    Spot_1 = 1,
    Spot_2 = 2,
    Spot_3 = 3,
    Spot_4 = 4
  }
}
