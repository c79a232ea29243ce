/*
 * Asset listing the condition containers. GetContainer returns the first container whose State
 * matches, or null if none matches, and the animator then refuses to play.
 */
using System.Linq;
using UnityEngine;
using Discord;

namespace ValroNex.Match3.Animal.Animation
{
	[CreateAssetMenu(
		fileName = "Match3 Animal Anims Pool",
		menuName = "ValroNex/Match3/Animal/Pool",
		order = 2)]
	[InjectableAsset(InjectableScope.Root,
		"Animal/Animation/AnimationPool",
		AssetBundle = "match3/base")]
	public class Match3AnimalAnimationPool : BaseScriptableObject
	{
		[SerializeField]
		public Match3AnimalAnimationContainer[] containers;

		public Match3AnimalAnimationContainer GetContainer(Animal.AnimalCondition state)
		{
			Match3AnimalAnimationContainer container =
				containers.FirstOrDefault(x => x.State == state);

			return container;
		}
	}
}
