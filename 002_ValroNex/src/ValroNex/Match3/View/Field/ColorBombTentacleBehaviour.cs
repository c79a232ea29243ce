/*
 * Stretches a tentacle from its local position toward a target. It rotates the tentacle to face
 * the target, then tweens its y scale from zero to the target distance and back.
 */
using DG.Tweening;
using UnityEngine;

namespace ValroNex.Match3.View.Field {
public class ColorBombTentacleBehaviour : BaseMonoBehaviour, ColorBombTentacle {

	float finalScale;

	public GameObject GameObject { get { return gameObject; } }

	public void Initialize(Vector2 targetPosition)
	{
		var direction = targetPosition - (Vector2)CachedTransform.localPosition;
		var axis = Vector2.down;
		// Vector2.Angle has no sign, so the sign of x sets it. Example: direction (1,0) gives +90,
		// which turns local down toward (1,0).
		var angle = Vector2.Angle(direction, axis);
		var clockwise = direction.x > 0;
		if (!clockwise)
			angle = -angle;
		CachedTransform.localEulerAngles = new Vector3(0, 0, angle);

		CachedTransform.localScale = new Vector2(1, 0);
		finalScale = direction.magnitude;
	}

	public void There(float duration) {
		CachedTransform.DOScaleY(finalScale, duration);
	}

	public void BackAgain(float duration) {
		CachedTransform.DOScaleY(0, duration);
	}
}
}
