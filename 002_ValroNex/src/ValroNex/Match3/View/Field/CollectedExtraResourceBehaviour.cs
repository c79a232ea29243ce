/*
 * Animates a collected extra resource from its start to the screen center and on to the finish. It
 * plays two particle systems and fires the "Action" animator trigger at the shake and at the
 * finish. Init must run first to compute the path, place the object and set the sprite. Each leg
 * is guarded by isMoving, so a leg requested while another is still running adds no tweens.
 */
using Discord;
using ValroNex.GameObjectPooling;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.View.Field {
using DG.Tweening;

public class CollectedExtraResourceBehaviour : BaseMonoBehaviour, CollectedExtraResource, PooledObject {

	[Dependency]
	protected Reference<ViewController> viewCtrl;

	[GetComponentInChildren(ChildName = "ExtraGoal")]
	Transform extraGoal;

	[GetComponentInChildren(ChildName = "Particle System")]
	ParticleSystem emitter;

	[GetComponentInChildren(ChildName = "Particle System 2")]
	ParticleSystem emitter2;

	[SerializeField]
	SpriteRenderer extraGoalSpriteRenderer;

	[GetComponentInChildren]
	Animator anim;

	[SerializeField]
	float startScaleFactor, finishScaleFactor;

	[SerializeField]
	float startOffset, finishOffset;

	[SerializeField, Range(0f,1f)]
	float startTimeOffset, finishTimeOffset;

	Vector3 start, center, finish;
	float beforeShakeTime, afterShakeTime;

	/// <summary>
	/// Set when a leg starts and cleared when that leg's full-length tween completes.
	/// </summary>
	bool isMoving = false;

	public GameObject GameObject { get { return gameObject; } }

	void Awake() {
		BuildUp();
	}

	public void Init(Vector2 start, Vector2 end, float[] durations) {
		CalculatePath(start, end, durations);
		CachedTransform.position = start;

		Check.NotNull(extraGoalSpriteRenderer, "extraGoalSpriteRenderer in CollectedExtraResourceBehaviour is null");
		extraGoalSpriteRenderer.sprite = viewCtrl.Value.GetDropItemSettings().Sprite;

		emitter.Play();
		emitter2.Play();
	}

	/// <summary>
	/// Unity also calls a public method named Start once before the component's first update. The
	/// isMoving guard keeps an overlapping call from stacking tweens.
	/// </summary>
	public void Start() {
		Move(start, center, Vector3.forward * 90f, startOffset, startScaleFactor, beforeShakeTime, startTimeOffset);
	}

	public void Shake() {
		Action();
	}

	void Action() {
		anim.SetTrigger("Action");
	}

	/// <summary>
	/// If the first leg is still running, the trigger fires but the move to the finish is skipped.
	/// </summary>
	public void Finish() {
		Action();
		Move(center, finish, Vector3.forward * -90f, finishOffset, finishScaleFactor, afterShakeTime, finishTimeOffset);
	}

	void CalculatePath(Vector2 start, Vector2 end, float[] durations) {
		this.start = start;
		this.finish = end;
		center = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
		// Zeroing z keeps the center at depth 0, whatever depth the camera conversion returns.
		center.z = 0;
		beforeShakeTime = durations[0];
		afterShakeTime = durations[2];
	}

	void Move(Vector3 origin, Vector3 target, Vector3 angle, float offsetScale, float scaleFactor, float time, float timeOffset) {
		if (!isMoving) {
			isMoving = true;
			var distance = target - origin;
			var offset = Quaternion.Euler(angle) * distance;
			offset *= offsetScale;
			// The side offset lasts time*timeOffset, which is at most time because timeOffset is
			// in 0..1. So when this tween completes, both moves are done.
			CachedTransform.DOBlendableMoveBy(distance - offset, time).OnComplete(() => isMoving = false);
			CachedTransform.DOBlendableMoveBy(offset, time * timeOffset);
			CachedTransform.DOScale(scaleFactor, time);
		}
	}

	public void OnGetFromObjectPool() {
	}

	/// <summary>
	/// Reactivates the goal and both emitter objects and resets the goal's scale, so a reused
	/// instance starts from its default look.
	/// </summary>
	public void OnPutIntoObjectPool() {
		extraGoal.gameObject.SetActive(true);
		emitter.gameObject.SetActive(true);
		emitter2.gameObject.SetActive(true);
		extraGoal.transform.localScale = Vector3.one;
	}
}
}
