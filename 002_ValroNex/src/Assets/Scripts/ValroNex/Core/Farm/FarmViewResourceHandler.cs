/*
 * Spawns coin and resource objects on the farm that can be picked up, sends screen effects for
 * them, and declares events for clicks on coins, experience and diamonds and for gathering.
 * Spawning coins has two overloads: one takes an explicit position and rotation, the other an
 * animal view. Every spawn call takes a money amount as an int, along with a radius and an
 * optional scale factor.
 */
using UnityEngine;

using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Wishes;
using System;

namespace ValroNex.Farm
{
  public interface FarmViewResourcesHandler : FarmViewActivatedBehaviour
  {
    void GatherResources();

    void SpawnBonusObjects( Vector3 position, Vector3 rotation, float radius, CoinView.CoinType coinType, int money, Action onPickUp, float scaleFactor = 1, CoinView.OffsetType offset = CoinView.OffsetType.Small, int animIndex = 0, float pickUpOffsetX = 0, bool withOverlay = true );
    
    /// <summary>
    /// Unlike the overload that takes a position, here onPickUp is optional and comes last, after
    /// scaleFactor and offset. Positional arguments therefore go in a different order in the two
    /// overloads.
    /// </summary>
    void SpawnBonusObjects( AnimalView animal, float radius, CoinView.CoinType coinType, int money, float scaleFactor = 1, CoinView.OffsetType offset = CoinView.OffsetType.Small, Action onPickUp = null );

    void SpawnResourceObjects( Vector3 position, Vector3 rotation, float radius, Resource resourceType, int money, Action onPickUp, float scaleFactor = 1, AnimalResourceView.OffsetType offset = AnimalResourceView.OffsetType.Small, int animIndex = 0, float pickUpOffsetX = 0, bool withOverlay = true );

    /// <summary>
    /// The offset here is a Vector2 in screen space, while the spawn calls work with Vector3 world
    /// positions.
    /// </summary>
    void SendResourceScreenFx( Vector3 from, Vector2 screenSpaceOffset, CoinView.CoinType coinType, Action onComplete );

    event Action<int> CoinClicked;
    event Action<int> ExpaClicked;
    event Action<int> DiamondClicked;
    
    event Action OnGather;
  }
}
