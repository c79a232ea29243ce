/*
 * Sends the player to a location by mapping each PlayerLocation to the Transfer method of a
 * transfer provider injected under a name. The current or previous location is taken from
 * PlayerState.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = Discord.Log;

namespace ValroNex.SceneLoading {
    [InjectableObject(InjectableScope.CrossSceneSingleton, BaseType = typeof(SceneTransfer))]
    public class SceneTransferImplementation : SceneTransfer, IDependent {

        [Dependency] private PlayerState playerState;

        [Dependency("MyFarm")] private SceneTransferProvider farmTransfer;
        [Dependency("SnowAdventureEvent")] private SceneTransferProvider snowAdventureEventTransfer;

        private readonly Dictionary<PlayerLocation, Action> transfers = new Dictionary<PlayerLocation, Action>();

        public void OnInjected() {
            transfers.Add(PlayerLocation.Farm, farmTransfer.Transfer);
            transfers.Add(PlayerLocation.SnowAdventureEvent, snowAdventureEventTransfer.Transfer);
        }

        public void GoToPlayerLocation() {
            Transfer(playerState.Location);
        }

        public void GoToLastPlayerLocation() {
            Transfer(playerState.LastLocation);
        }

        private void Transfer(PlayerLocation location) {
            // Any location without an entry, meaning anything other than Farm or
            // SnowAdventureEvent, makes the dictionary indexer throw KeyNotFoundException.
            transfers[location]();
        }
    }
}
