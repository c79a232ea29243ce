/*
 * A chip's view: scene object, transform and animation queue, a board position, setup from a chip
 * with a water flag, teardown, highlight, barrier setup, and activation.
 */
using System;
using Object = UnityEngine.Object;

namespace ValroNex.Match3.View.Chip
{
	public interface ChipView 
	{
		/// <summary>
		/// gameObject and transform are fully qualified because UnityEngine is not imported and
		/// Object is aliased to UnityEngine.Object.
		/// </summary>
		UnityEngine.GameObject gameObject { get; }
		UnityEngine.Transform transform { get; }
		ChipAnimationQueue AnimationQueue { get; }

		Point Position { get; set; }
		void Init(BaseChip chip, Point position, bool inWater);
		void Deinitialize();
		void HighLight(bool state);

		void InitBarrier(Barrier barrier);

		void SetActive(bool newActive);
	}
}
