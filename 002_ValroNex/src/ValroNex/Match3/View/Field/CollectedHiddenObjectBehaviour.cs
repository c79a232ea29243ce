/*
 * Shows a collected hidden object whose sprite comes from the view controller, driven by the
 * "Open", "Move" and "Shake" animator triggers.
 */
using Discord;
using UnityDI;
using UnityEngine;
using DG.Tweening;
using ValroNex.Match3.PositionMechanics.HiddenObjects;

namespace ValroNex.Match3.View.Field {
public class CollectedHiddenObjectBehaviour : BaseMonoBehaviour, CollectedHiddenObject {

	[Dependency]
	protected Reference<ViewController> viewCtrl;

	[SerializeField]
	protected Animator animator;

	[SerializeField]
	protected GameObject goalContainer;

	/// <summary>
	/// Hides the component's gameObject with the goal container, so callers of this property get
	/// the container; Destroy uses base.gameObject to remove the object itself.
	/// </summary>
	public GameObject gameObject {
		get { return goalContainer; }
	}

	[SerializeField]
	protected SpriteRenderer goalSprite;

	[SerializeField]
	float offset;

	private void Awake() {
		BuildUp();
	}

	public void Init(HiddenObjectSettings hiddenObject) {
		goalSprite.sprite = viewCtrl.Value.GetHiddenObjectSettings().Sprite;
		// The offset is added to the current position, so each call pushes the object further
		// along z.
		CachedTransform.position += Vector3.forward * offset;
		CachedTransform.localScale = Vector3.one * hiddenObject.InvertedSize;
		CachedTransform.localEulerAngles = Vector3.forward * hiddenObject.Rotation;
	}

	public void Open() {
		animator.SetTrigger("Open");
	}

	public void Move() {
		animator.SetTrigger("Move");
	}


	/// <summary>
	/// Brings the rotation and scale set by Init back to zero and one while the shake plays.
	/// </summary>
	public void RotateToZero(float duration) {
		animator.SetTrigger("Shake");
		CachedTransform.DOLocalRotate(Vector3.zero, duration).SetEase(Ease.OutExpo);
		CachedTransform.DOScale(Vector3.one, duration);
	}

	public void Destroy() {
		Destroy(base.gameObject);
	}
}
}
