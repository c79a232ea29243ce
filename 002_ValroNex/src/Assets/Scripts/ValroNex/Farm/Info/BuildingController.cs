/*
 * Controls one building: moving it to a Point, setting its skin by key, and upgrading it with an
 * optional notification of the skin change. It also declares events for changes to its skin and
 * position.
 */
using System;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.Info
{
  public interface BuildingController : ComponentContainer
  {
    BuildingInfo Info { get; }

    void MoveTo( Point point );
    void SetSkin( string skinKey );

    void Upgrade( bool notifySkinChanged = false );
    void NotifySkinChanged();

    /// <summary>
    /// The handler receives a string and an Action.
    /// </summary>
    event Action<string, Action> SkinChanged;
    event Action PositionChanged;
  }
}
