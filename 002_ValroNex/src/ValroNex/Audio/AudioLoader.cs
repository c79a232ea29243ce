/*
 * Keeps ordered key-to-clip tables for music and sounds. They are filled first from the container
 * named by the settings' main key, then extended for each scene. Main entries stay at the start of
 * each table. Switching scenes removes everything after them before adding the new scene's clips,
 * and returning to the main scene only removes. Sounds can be looked up by key, by position, or by
 * key prefix in insertion order.
 */
using Discord;
using ValroNex.AssetBundles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace ValroNex.Audio
{
	/// <summary>
	/// Загрузчик аудио галереи
	/// Загружает контейнеры AudioContainer из ассетбандлов, которые содержат аудио-клипы
	/// </summary>
	[InjectableObject(InjectableScope.Singleton)]
	public class AudioLoader
	{
		[Dependency] AudioSettings settings;

		OrderedDictionary loadedMusic;
		OrderedDictionary loadedSounds;

		/// <summary>
		/// Counts taken after the main load mark where scene-specific entries begin.
		/// </summary>
		int mainMusicCount;
		int mainSoundsCount;

		string lastLoadedScene;

		
		public AudioLoader() {
			// Dependencies are injected before Init because Init reads settings.
			Discord.Core.BuildUp(this);
			Init();
		}


		void Init() {
			loadedMusic  = new OrderedDictionary();
			loadedSounds = new OrderedDictionary();

			LoadAssets(settings.MainKey);

			mainMusicCount = loadedMusic.Count;
			mainSoundsCount = loadedSounds.Count;
		}


		AudioContainer FindAudioContainer(string key) {
			AudioContainer container = null;
			var assetName = settings[key];

		    if (assetName != null) {
		        container = AssetBundleManager.Instance.ResourceLoad<AudioContainer>(assetName, "farm/base_db");
		    }

		    return container;
		}


		void LoadAssets(string sceneName) {
			var audioContainer = FindAudioContainer(sceneName);
			// When a scene has no container, the current clips and lastLoadedScene stay unchanged.
			if (audioContainer == null) return;

			ClearAdditionalAudio();

			lastLoadedScene = sceneName;

			LoadAudio(loadedMusic,  audioContainer.Music);
			LoadAudio(loadedSounds, audioContainer.Sounds);
		}


		static void LoadAudio(IDictionary target, List<KeyAudioPair> audio) {
			foreach (var pair in audio) {
				// IDictionary.Add throws on a key already present, so a scene container cannot
				// repeat a key from the main container.
				target.Add(pair.key, pair.clip);
			}
		}


		void ClearAdditionalAudio() {
			RemoveAddContent(loadedMusic,  mainMusicCount);
			RemoveAddContent(loadedSounds, mainSoundsCount);
		}


		static void RemoveAddContent(IOrderedDictionary collection, int index) {
			int length = collection.Count;

			// Removes from the end down to index. For example, with 5 entries and a main count of
			// 3, positions 4 and then 3 are removed.
			for (int i = length - 1; i >= index; i--) {
				collection.RemoveAt(i);
			}
		}


		public void OnSceneLoaded(string sceneName) {
			// Loading the same scene again changes nothing.
			if (!lastLoadedScene.Equals(sceneName)) {
				if (sceneName == settings.MainKey) {
					ClearAdditionalAudio();
					lastLoadedScene = sceneName;
				} else {
					LoadAssets(sceneName);
				}
			}
		}


		public AudioClip GetMusic(string key) {
			// The OrderedDictionary indexer returns null for a missing key, so this gives null
			// instead of throwing.
			return loadedMusic[key] as AudioClip;
		}


		public AudioClip GetSound(string key) {
			return loadedSounds[key] as AudioClip;
		}


		AudioClip GetSound(int index) {
			return loadedSounds[index] as AudioClip;
		}


		/// <summary>
		/// Returns an element of the list, not a position in it, or -1 when the list is empty; the
		/// integer Range excludes count.
		/// </summary>
		static int SelectRandom(IList<int> list) {
			var count = list.Count;

			switch (count) {
				case 0: return -1;
				case 1: return list[0];
				default: return list[UnityEngine.Random.Range(0, count)];
			}
		}


		public AudioClip GetRandomSound(string prefix) {
			var availableSoundsWithPrefix	= GetSoundsWithPrefix(prefix);
			// The chosen value is a position in loadedSounds, which the index overload reads.
			var noisyClipIndex				= SelectRandom(availableSoundsWithPrefix);

			if (noisyClipIndex >= 0) {
				return GetSound(noisyClipIndex);
			}

			return null;
		}


		List<int> GetSoundsWithPrefix(string prefix) {
			Check.False(string.IsNullOrEmpty(prefix), "GetSoundsWithPrefix: Trying to get sounds with null/empty prefix");

			var indices = new List<int>();

			int index = 0;
			foreach (string key in loadedSounds.Keys) {
				if (StartsWith(key, prefix))
					indices.Add(index);

				index++;
			}

			return indices;
		}


		/// <summary>
		/// Returns the index-th sound whose key has the prefix, counted in insertion order; an
		/// index past the last match gives null.
		/// </summary>
		public AudioClip GetPrefixSoundClampedBy(string prefix, int index) {
			Check.False(string.IsNullOrEmpty(prefix), "GetSoundWithPrefixAndIndex: Trying to get sounds with null/empty prefix");
			Check.False(index < 0, "GetSoundWithPrefixAndIndex: Trying to get sound with negative index");

			int i = 0;
			foreach (string key in loadedSounds.Keys) {
				if (StartsWith(key, prefix)) {
					if (i == index) return GetSound(key);
					i++;
				}
			}

			return null;
		}


		public List<string> GetPrefixClipKeys(string prefix) {
			return GetClipKeysWithPrefix(prefix);
		}

		List<string> GetClipKeysWithPrefix(string prefix) {
			Check.False(string.IsNullOrEmpty(prefix), "GetClipKeysWithPrefix: Trying to get sounds with null/empty prefix");

			return loadedSounds.Keys
				.Cast<string>()
				.Where(str => StartsWith(str, prefix))
				.ToList();
		}


		/// <summary>
		/// Ordinal comparison, one char at a time, so culture settings do not affect it.
		/// </summary>
		static bool StartsWith(string target, string prefix) {
			int preLength = prefix.Length;
			if (target.Length < preLength) return false;

			for (int i = 0; i < preLength; i++) {
				if (target[i] != prefix[i]) return false;
			}

			return true;
		}
	}
}
