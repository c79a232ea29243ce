/*
 * Exposes one farm animal through its info, placement, current wish and heart operations, with two
 * parameterless events for changes to its state and to its wish.
 */
using System;

using ValroNex.Farm.Info;
using ValroNex.Wishes;

namespace ValroNex.Farm
{
  public interface AnimalController : IEquatable<AnimalController>
  {
    AnimalInfo Info { get; }

    event Action StateModified;
    event Action WishChanged;

    bool IsFullyUpgraded { get; }
    bool IsBaby { get; }

    AnimalPlacementType Placement { get; }

    Wish Wish { get; }
    int CompleteWish();
    void ForceToWish( Wish wish, bool upgradeAfterWish = false );
    void UnforceToWish();
    void UpdateWish();
    void SetName( string newName );
    void SetAccessory( string newAccessory );

    bool HasHeart();
    void ActivateHeart();
    void DeactivateHeart();
    void ApplyHeart();

    /// <summary>
    /// Hides the inherited IEquatable member that has the same signature, so one public
    /// Equals(AnimalController) in an implementer satisfies both.
    /// </summary>
    new bool Equals( AnimalController controller );
  }
}
