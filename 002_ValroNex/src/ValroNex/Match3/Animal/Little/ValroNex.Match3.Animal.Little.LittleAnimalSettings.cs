/*
 * ScriptableObject holding the tuned values and keyed lookups used by the little-animal code: pool
 * keys, step and offset numbers for the passive-booster run, and string-keyed tables of animator
 * controllers and transform options. LittleAnimalAnimator and LittleAnimalBehaviour look entries
 * up with fixed keys such as "shovel", "swapChips", "dropColorBomb", "passiveBooster",
 * "passiveBoosterLeft" and "passiveBoosterRight". Each of those keys needs a matching entry in the
 * asset.
 */
using System;
using System.Linq;
using Discord;
using ValroNex.Extensions;

using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	[CreateAssetMenu(
		fileName = "Match 3 Little Animal Settings",
		menuName = "ValroNex/Match3/Little Animal/Settings")]
	[InjectableAsset(InjectableScope.Scene, "Animal/Animation/LittleAnimalSettings", AssetBundle = "match3/base")]
	public class LittleAnimalSettings : BaseScriptableObject
	{
		[Serializable]
		private class AnimatorElement
		{
			[SerializeField] private string key;
			[SerializeField] private RuntimeAnimatorController asset;

			public string Key => key;
			public RuntimeAnimatorController Asset => asset;
		}

		[Serializable]
		private class TransformPair
		{
			[SerializeField] private string key;
			[SerializeField] private AnimationTransformOptions options;
			
			public string Key => key;
			public AnimationTransformOptions Options => options;
		}

		[SerializeField] private string[] animalPoolKeys;
		[SerializeField] private string shovelPoolKey;
		[SerializeField] private string flowerKey;
		[SerializeField] private string chipKey;
		[SerializeField] private string shadowKey;
		[SerializeField] private float shovelHeight;
		[SerializeField] private float stepSize;
		/// <summary>
		/// LittleAnimalBehaviour reads indices 0 and 1 as the start and end step counts of the
		/// passive-booster run, and multiplies each by stepSize.
		/// </summary>
		[SerializeField] private float[] dropOffset;
		[SerializeField] private Vector3 puppyOffset;
		/// <summary>
		/// Used as a normalized Animator start time for RunLoop, hence the 0 to 1 range.
		/// </summary>
		[SerializeField, Range(0, 1)] private float passiveBoosterMinTime;
		[SerializeField, Range(0, 1)] private float passiveBoosterMaxTime;
		[SerializeField] private AnimatorElement[] animControllers;
		[SerializeField] private TransformPair[] transformPairs;
		
		public string[] AnimalPoolKeys => animalPoolKeys;
		public string ShovelPoolKey => shovelPoolKey;
		public string FlowerKey => flowerKey;
		public string ChipKey => chipKey;
		public float ShovelHeight => shovelHeight;
		public float StepSize => stepSize;
		public float[] DropOffset => dropOffset;
		public Vector3 PuppyOffset => puppyOffset;
		public float PassiveBoosterMinTime => passiveBoosterMinTime;
		public float PassiveBoosterMaxTime => passiveBoosterMaxTime;

		/// <summary>
		/// Except yields a distinct sequence, so a key listed twice in animalPoolKeys counts once
		/// when exclusions are passed but twice when none are. Excluding every key leaves nothing
		/// to pick from.
		/// </summary>
		public string GetRandomAnimalKey(params string[] except)
		{
			Check.False(animalPoolKeys.Any(string.IsNullOrEmpty), "There are some empty/null keys");
			
			if (except.Length == 0)
			{
				return animalPoolKeys.Random();
			}
			else
			{
				return animalPoolKeys
					.Except(except)
					.Random();
			}
		}

		/// <summary>
		/// FirstOrDefault returns the first element whose key matches exactly (ordinal,
		/// case-sensitive), so a duplicate key hides any later entry. GetTransformOptions searches
		/// transformPairs the same way.
		/// </summary>
		public RuntimeAnimatorController GetAnimController(string key)
		{
			Check.False(string.IsNullOrEmpty(key), "Trying to get Anim Controller with null/empty key");

			var controllerElement = animControllers.FirstOrDefault(element => element.Key.Equals(key));
			Check.NotNull(controllerElement, "No anim controller with {0} key", key);

			return controllerElement.Asset;
		}
		
		public AnimationTransformOptions GetTransformOptions(string key)
		{
			Check.False(string.IsNullOrEmpty(key), "Trying to get Animation Transform Options with null/empty key");

			var controllerElement = transformPairs.FirstOrDefault(element => element.Key.Equals(key));
			Check.NotNull(controllerElement, "No Animation Transform Options with {0} key", key);
			
			return controllerElement.Options;
		}

		public string ShadowKey => shadowKey;
	}
}
