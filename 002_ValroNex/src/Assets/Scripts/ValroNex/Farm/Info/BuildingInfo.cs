/*
 * Read-only building data: id, type, Point position, skin key and level.
 */
using Point = ValroNex.Match3.Point;
namespace ValroNex.Farm.Info
{
  public interface BuildingInfo : ComponentContainer
  {
    int Id { get; }
    BuildingType Type { get; }
    Point Position { get; }
    string Skin { get; }
    int Level { get; }
  }
}
