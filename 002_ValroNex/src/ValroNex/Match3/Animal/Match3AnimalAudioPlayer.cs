/*
 * Plays a sound when the animal's Animator enters a state that the settings map to sound keys. The
 * map is read from Match3AnimalSettings once in Awake and is keyed by state name hash. A state
 * with several keys plays one of them chosen at random.
 */
using UnityEngine;
using UnityDI;

using ValroNex.Audio;
using Discord;

namespace ValroNex.Match3.Animal
{
	public class Match3AnimalAudioPlayer : BaseMonoBehaviour
		, StateReporter.IStateEnterHandler
	{
		[Dependency]
		private AudioManager audioManager;

		[Dependency]
		private Reference<Match3AnimalSettings> animalSettings;

		private System.Collections.Generic.Dictionary<int, string[]> audioData;

		private void Awake()
		{
			BuildUp();

			this.audioData = animalSettings.Value.GetAudioData();
		}

		#region StateReporter.IStateEnterHandler

		public void OnStateEntered (int nameHash)
		{
			TryToPlayAudio(nameHash);
		}

		#endregion

		private void TryToPlayAudio(int hash)
		{
			string[] soundKeys;

			if (audioData.TryGetValue(hash, out soundKeys))
			{
				string audioKey = SelectSound(soundKeys);

				if (!string.IsNullOrEmpty(audioKey))
				{
					audioManager.PlaySound(audioKey, false, null);
				}
			}
		}

		private string SelectSound(string[] keys)
		{
			// An empty key array yields an empty key, and the caller then plays nothing.
			if (keys.Length == 1)
			{
				return keys[0];
			}
			else if (keys.Length > 1)
			{
				int index = UnityEngine.Random.Range(0, keys.Length);

				return keys[index];
			}

			return string.Empty;
		}
	}
}
