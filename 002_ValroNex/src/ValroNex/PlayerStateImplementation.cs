/*
 * Tracks the player's current and previous location. Just before each scene load it updates the
 * location from the scene's name and publishes the current value to the trigger system as a string
 * parameter.
 */
using System;
using Discord;
using ValroNex;
using ValroNex.SceneLoading;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;

namespace ValroNex {

    [InjectableObject(InjectableScope.CrossSceneSingleton, BaseType = typeof(PlayerState))]
    public class PlayerStateImplementation : PlayerState, IDependent {

        public PlayerLocation Location {
            get { return location; }
            private set {
                // Assigning the same location does nothing, so LastLocation holds the location
                // before the most recent change, not before the most recent load.
                if (location != value) {
                    lastLocation = location;
                    location = value;
                }
            }
        }

        public PlayerLocation LastLocation {
            get { return lastLocation; }
        }

        [Dependency]private SceneLoader sceneLoader;
		[Dependency]private TriggerSystem triggerSystem;

        private PlayerLocation location;
        private PlayerLocation lastLocation;

        public void OnInjected() {
            sceneLoader.BeforeSceneWillLoad += BeforeSceneLoaded;
        }

        private void BeforeSceneLoaded(string name) {
            Location = GetLocationFromSceneName(name);
            triggerSystem.SetStringParameter(TriggerStringParameters.player_location, Location.ToString());
        }

        private PlayerLocation GetLocationFromSceneName(string sceneName) {
            switch (sceneName) {
                // Only these two names map, through Enum.Parse, which needs a PlayerLocation
                // member spelled exactly like the scene; any other scene keeps the current
                // location.
                case "SnowAdventureEvent":
                case "Farm":
                    return (PlayerLocation) Enum.Parse(typeof(PlayerLocation), sceneName);
            }

            return location;
        }
    }
}
