/*
 * Hands out a single gravity animation with a 5-second delay, created on first request and reused
 * afterwards.
 */
namespace ValroNex.Match3.View
{
	using UnityEngine;
	using AnimationQueue;

	public class LoopingAnimationsFactory : AnimationsFactory
	{
		private GravityAnimation totalGravity;

		internal LoopingAnimation TotalGravity
		{
			get
			{
				if (totalGravity == null)
				{
					totalGravity = new GravityAnimation(5f);
				}
				return totalGravity;
            }
        }
	}
}
