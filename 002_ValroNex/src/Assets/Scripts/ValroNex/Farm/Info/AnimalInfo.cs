using ValroNex.Wishes;
using UnityEngine;
using System.Collections.Generic;

namespace ValroNex.Farm.Info
{
  public interface AnimalInfo
  {
    int Id { get; }

    /// <summary>
    /// Visible in game <see cref="AnimalType"/> used for localization and skin select.
    /// For exact animals physics behaviour see <see cref="AnimalArcheType"/> instead.
    /// </summary>
    AnimalType Type { get; }

    int Level { get; }
    string Name { get; }
    string Accessory { get; }
    List<string> PurchasedAccessories { get; }
    AnimalPlacementType Placement { get; }
  }
}
