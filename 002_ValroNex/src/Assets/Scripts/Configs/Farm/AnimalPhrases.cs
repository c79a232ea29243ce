/*
 * Stores phrase key lists by event type and archetype, and picks one key at random for an animal
 * and an event.
 */
using System;
using System.Collections.Generic;
using ValroNex.Farm.Info;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/AnimalPhrases", AssetBundle = "farm/base_db")]
    public class AnimalPhrases : ScriptableObject
    {
        public enum PhraseType
        {
            Running,
            AwakeningByPlayer,
            Click_Out_Terrain,
            FirstLevelUpgrade,
            SecondLevelUpgrade,
            PlayerReturnedSameDay,
            PlayerReturnedNextDay,
            PlayerReturnedThreeDays
        }

        [Serializable]
        public class Phrase
        {
            public PhraseType Type;
            /// <summary>Archetypes that say it; None = every animal.</summary>
            public AnimalArcheType Animals;
            public string[] Keys = new string[0];
        }

        [SerializeField]
        private List<Phrase> phrases = new List<Phrase>();

        /// <summary>String key of a random phrase of the type for the animal, or null when it has none.</summary>
        public string GetRandomPhrase(PhraseType type, AnimalType animal)
        {
            var archeType = animal == AnimalType.Dog ? AnimalArcheType.Dog : animal.ToArcheType();
            var keys = new List<string>();
            // Keys from every matching entry are pooled, so each key has the same chance whichever
            // entry it comes from. Example: a general entry with 3 keys and an archetype entry
            // with 1 give each of the 4 keys a 1-in-4 chance. A key listed twice counts twice.
            foreach (var phrase in phrases)
            {
                if (phrase.Type == type && (phrase.Animals == AnimalArcheType.None || phrase.Animals.Has(archeType)))
                {
                    keys.AddRange(phrase.Keys);
                }
            }
            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // Count-1.
            return keys.Count == 0 ? null : keys[UnityEngine.Random.Range(0, keys.Count)];
        }
    }
}
