/*
 * Flies a coin effect from an origin to a target along one of five randomly chosen paths built
 * from DOTween blendable moves. Init must run first to set both ends and place the object at the
 * origin. Launch then starts the child particle systems and the path. In every pattern the
 * sideways tweens cancel out in total, so the object still ends at the target.
 */
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Match3.View.Field {
public class CoinTrailBehaviour : BaseMonoBehaviour, CoinTrail {

	[GetComponentInChildren]
	private TrailRenderer trail;

	ParticleSystem[] emitters;
	Vector3 origin;
	Vector3 target;
	/// <summary>
	/// Largest sideways bulge, as a fraction of the distance from origin to target.
	/// </summary>
	const float offsetLimit = 0.5f;

	public GameObject GameObject { get { return gameObject; } }

	void Awake() {
		BuildUp();
		emitters = GetComponentsInChildren<ParticleSystem>();
	}

	public void Init(Vector3 from, Vector3 to) {
		origin = from;
		target = to;
		CachedTransform.position = origin;
	}

	public void Launch(float time) {
		PlayEmitters();
		ChooseFallPattern(time);
	}

	public void StopBlink() {
		StopEmitters();
	}

	public void Destroy() {
		StopEmitters();
		// Clearing the trail removes the points already drawn; the GameObject itself stays.
		trail.Clear();
	}

	void PlayEmitters() {
		foreach (var emitter in emitters)
			emitter.Play();
	}

	void StopEmitters() {
		foreach (var emitter in emitters)
			emitter.Stop();
	}

	void ChooseFallPattern(float time) {
		// The integer Random.Range excludes 5, so each of the values 0 to 4 has a one-in-five
		// chance, and 0 falls through to the straight move.
		switch(Random.Range(0,5)) {
			case 1:
				Hook(time);
				break;
			case 2:
				TwoNotEqualHooks(time);
				break;
			case 3:
				Ball(time);
				break;
			case 4:
				AngledBall(time);
				break;
			default:
				StraightMove(time);
				break;
		}
	}

	void StraightMove(float time) {
		CachedTransform.DOMove(target, time).SetEase(Ease.Linear);
	}

	void Hook(float time) {
		// The perpendicular v runs over time*t and direction-v over the full time, so the two add
		// up to direction. Example: direction (0,-4), angle 90 and offset 0.25 give v (1,0) and a
		// second move of (-1,-4).
		var direction = target - CachedTransform.position;
		var angle = Random.Range(0, 2) == 1 ? -90 : 90;
		var v = Quaternion.Euler(Vector3.forward * angle) * direction;
		var offset = Random.Range(0f, offsetLimit);
		v *= offset;
		var t = Random.value;
		CachedTransform.DOBlendableMoveBy(v, time * t);
		CachedTransform.DOBlendableMoveBy(direction - v, time);
	}

	void TwoNotEqualHooks(float time) {
		var direction = target - CachedTransform.position;
		var angle1 = Random.Range(0,2) == 1 ? -90 : 90;
		var angle2 = -1f * angle1;
		var v = Quaternion.Euler(Vector3.forward * angle1) * direction;
		var endOffset = Quaternion.Euler(Vector3.forward * angle2) * direction;
		var t = Random.value;
		// The two bulges lie on opposite sides, and their sizes, 0.5t and 0.5-0.5t of the
		// distance, add up to half of it. Each is a two-loop yoyo, so it returns to zero.
		var v1Coef = 0.5f * t;
		v *= v1Coef;
		endOffset *= (0.5f - v1Coef);
		var time1 = time * t;
		var endTime = time * (1f - t);
		var point = CachedTransform.position;
		CachedTransform.DOBlendableMoveBy(direction, time);
		CachedTransform.DOBlendableMoveBy(v, time1/2f).SetLoops(2, LoopType.Yoyo)
			.OnStepComplete(() => {
				Debug.DrawLine(point, CachedTransform.position, Color.cyan, 5);
				point = CachedTransform.position;
			})
			.OnComplete(() => {
				CachedTransform.DOBlendableMoveBy(endOffset, endTime/2f)
					.SetLoops(2, LoopType.Yoyo);
			})
			.OnStepComplete(() => {
				Debug.DrawLine(point, CachedTransform.position, Color.cyan, 5);
				point = CachedTransform.position;
			});
	}

	void Ball(float time) {
		Waving(time, true);
	}

	void AngledBall(float time) {
		Waving(time, false);
	}

	void Waving(float time, bool strictAngle) {
		var direction = target - CachedTransform.position;
		float angle = 0;
		if (strictAngle) {
			angle = Random.Range(0, 2) == 1 ? -90 : 90;
		} else {
			angle = Random.Range(-90f, 90f);
		}
		var v = Quaternion.Euler(Vector3.forward * angle) * direction;
		var offset = Random.Range(0f, offsetLimit);
		v *= offset;
		// n is 2, 3 or 4. An odd number of yoyo loops leaves the object displaced by v, so the
		// main move subtracts v. Example: n=3 moves direction-v, n=2 moves direction.
		var n = Random.Range(2,5);
		var point = CachedTransform.position;
		CachedTransform.DOBlendableMoveBy(v, time / n).SetLoops(n, LoopType.Yoyo);
		CachedTransform.DOBlendableMoveBy(direction - (n % 2 != 1 ? Vector3.zero : v), time);
	}
}
}
