/*
 * Animates a collected drop item in two legs, from its start to the screen center and from there
 * to the finish, with an explosion trigger in between. Init computes the path and sets the sprite;
 * StartMove, Explode and FinishMove are then called in that order. The two legs bow sideways in
 * opposite directions and scale the object.
 */
using Discord;
using ValroNex.GameObjectPooling;
using UnityDI;
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Match3.View.Field {
public class CollectedDropItemBehaviour : BaseMonoBehaviour, CollectedDropItem, PooledObject {

	[Dependency]
	protected Reference<ViewController> viewCtrl;

	[SerializeField]
	SpriteRenderer extraGoalSpriteRenderer;

	[GetComponentInChildren]
	Animator anim;


	[GetComponentInChildren(ChildName = "Bubble")]
	Transform bubble;



	[SerializeField]
	float startScaleFactor, finishScaleFactor;

	[SerializeField]
	float startOffset, finishOffset;

	[SerializeField, Range(0f,1f)]
	float startTimeOffset, finishTimeOffset;

	float beforeExplosionMove, afterExplosionMove;

	Vector3 start, finish, center;

	public GameObject GameObject { get { return gameObject; } }

	void Awake() {
		BuildUp();
	}

	public void Init(Vector2 start, Vector2 end, float[] durations) {
		CalculatePath(start, end, durations);
		CachedTransform.position = start;

		Check.NotNull(extraGoalSpriteRenderer, "extraGoalSpriteRenderer in CollectedDropItemBehaviour is null");
		extraGoalSpriteRenderer.sprite = viewCtrl.Value.GetDropItemSettings().Sprite;
	}

	public void StartMove() {
		DropItemMove(start, center, Vector3.forward * -90f, startOffset, startScaleFactor, beforeExplosionMove, startTimeOffset);
	}

	public void Explode() {
		anim.SetTrigger("Explode");
	}

	public void FinishMove() {
		DropItemMove(center, finish, Vector3.forward * 90f, finishOffset, finishScaleFactor, afterExplosionMove, finishTimeOffset);
	}

	/// <summary>
	/// The perpendicular v, offsetScale times the leg length, runs over time*timeOffset while
	/// direction-v runs over the full time, so the leg still ends at target. Example: start (0,0),
	/// target (0,4), angle -90 and offsetScale 0.5 give v (2,0).
	/// </summary>
	void DropItemMove(Vector3 start, Vector3 target, Vector3 angle, float offsetScale, float scaleFactor, float time, float timeOffset) {
		var direction = target - start;
		var v = Quaternion.Euler(angle) * direction;
		v *= offsetScale;

		CachedTransform.DOBlendableMoveBy(v, time * timeOffset);
		CachedTransform.DOBlendableMoveBy(direction - v, time);

		CachedTransform.DOScale(scaleFactor, time);
	}

	public void OnGetFromObjectPool() {
	}

	/// <summary>
	/// Reactivates the Bubble child so a reused item starts with it visible.
	/// </summary>
	public void OnPutIntoObjectPool() {
		bubble.gameObject.SetActive(true);
	}

	/// <summary>
	/// durations needs at least three entries; entries 0 and 2 time the two legs.
	/// </summary>
	void CalculatePath(Vector2 start, Vector2 end, float[] durations) {
		this.start = start;
		this.finish = end;
		// Viewport (0.5, 0.5, 0.5) is the screen center, at depth 0.5 from the main camera.
		center = Camera.main.ViewportToWorldPoint(Vector3.one * .5f);

		beforeExplosionMove = durations[0];
		afterExplosionMove = durations[2];
	}
}
}
