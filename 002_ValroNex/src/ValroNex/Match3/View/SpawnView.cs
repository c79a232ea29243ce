/*
 * Turns a spawn marker's first child about the Z axis to face the portal direction: Left 270,
 * Right 90, Up 180 degrees, and any other direction 0.
 */
namespace ValroNex.Match3.View
{
	using UnityEngine;

	public class SpawnView : BaseMonoBehaviour
	{
		public void Init(Portal spawn)
		{
			var rotation = GetRotation(spawn.Direction);
			var view = transform.GetChild(0);
			view.rotation = Quaternion.Euler(0, 0, rotation);
		}

		private float GetRotation(Direction dir)
		{
			switch (dir)
			{
				case Direction.Left:
					return 270f;
				case Direction.Right:
					return 90f;
				case Direction.Up:
					return 180f;
			}
			return 0;
		}
	}
}
