/*
 * Drives one draggable loading-screen card whose position is kept in screen coordinates; each move
 * goes through ScreenPosition, which converts the point to world space on the card's RectTransform
 * using the main camera. FlyIn tweens the card from a start point to an end point with a small
 * random tilt, and only when that move completes is the card armed for removal. Dragging moves the
 * card with the pointer, and on release the last drag step becomes a velocity that FixedUpdate
 * applies while fading it out. A click outside a drag nudges the card in a random direction, and
 * each pointer action raises OnInteractionStarted. Once an armed card is more than 100 units
 * outside the screen, it shrinks and raises OnHide.
 */
using System;
using UnityEngine;
using DG;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValroNex;

public class LoaderCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
	/// <summary>
	/// Both events start with an empty handler, so they can be invoked without a null check.
	/// </summary>
	public event Action<LoaderCard> OnHide = (LoaderCard a) =>
	{
	};

	public event Action OnInteractionStarted = () => {};

	[SerializeField]
	private float maxSpeed = 1f;

	[SerializeField]
	private float inertiaFadeSpeed = 1f;

	private Vector2 lastPosition;

	private float lastTime;

	private Vector2 dragDiff = Vector2.zero;

	private RectTransform rectTransform;

	private float inertiaFactor;

	private Vector2 inertiaDirection;

	[SerializeField]
	private Image image;

	public int SpriteIndex { get; private set; }

	private Vector2 currentScreenPosition;
	/// <summary>
	/// The setter moves the transform and stores the value, so the getter returns the last value
	/// set rather than reading the transform.
	/// </summary>
	public Vector2 ScreenPosition
	{
		get { return currentScreenPosition; }
		set
		{
			this.transform.position = ScreenToWorld(value);
			currentScreenPosition = value;
		}
	}

	private Sequence flyInTweener;

	private Tweener flyOutTweener;

	private Vector2 gameSize;

	/// <summary>
	/// Set when the fly-in move completes and cleared as soon as the shrink starts, so FixedUpdate
	/// starts the hide at most once per arming.
	/// </summary>
	private bool canBeDestoryed = false;

	private bool isDragging;

	public void Awake()
	{
		this.rectTransform = this.GetComponent<RectTransform>();
		gameSize = CameraUtils.GetGameSize();
	}

	public void FlyIn(int spriteIndex, Sprite sprite, Vector2 startPosition, Vector2 endPosition)
	{
		this.SpriteIndex = spriteIndex;
		this.image.sprite = sprite;
		ScreenPosition = startPosition;

		flyInTweener = DOTween.Sequence();
		flyInTweener.Append(DOTween.To(() => ScreenPosition, x => ScreenPosition = x,
			endPosition, 1f).OnComplete(() => canBeDestoryed = true));

		flyInTweener.Join(
			transform.DOLocalRotate(new Vector3(0,0, UnityEngine.Random.Range(-10, 10)), 1f));
	}

	public void FlyOut(Vector2 endPosition)
	{
		flyOutTweener = DOTween.To(() => ScreenPosition, x => ScreenPosition = x,
			endPosition, 2f).SetEase(Ease.OutCubic);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		OnInteractionStarted();
		inertiaDirection = Vector3.zero;
		inertiaFactor = 0f;
		transform.SetAsLastSibling();
		isDragging = true;
		// The offset between the card and the pointer is kept so the card does not jump onto the
		// pointer when the drag starts.
		dragDiff = ScreenPosition - eventData.pointerCurrentRaycast.screenPosition;
	}

	public void OnDrag(PointerEventData eventData)
	{
		OnInteractionStarted();
		// Pointer position and time of the latest drag step, which OnEndDrag measures the release
		// speed against.
		lastPosition = eventData.pointerCurrentRaycast.screenPosition;
		lastTime = Time.unscaledTime;
		ScreenPosition = eventData.pointerCurrentRaycast.screenPosition + dragDiff;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		isDragging = false;
		Vector2 diff = eventData.pointerCurrentRaycast.screenPosition - lastPosition;
		// Speed is the length of the final step divided by the time since the last OnDrag; for
		// example, 20 units in 0.05 s gives 400 units per second.
		float speed = diff.magnitude / (Time.unscaledTime - lastTime);
		inertiaDirection = diff.normalized * speed;
		inertiaFactor = 1f;
	}

	private void FixedUpdate()
	{
		if (inertiaFactor > 0)
		{
			ScreenPosition += inertiaFactor * inertiaDirection * Time.fixedDeltaTime;
			// The factor falls linearly from 1 to 0, so with inertiaFadeSpeed at 1 the glide lasts
			// one second.
			inertiaFactor = Mathf.Clamp(inertiaFactor - inertiaFadeSpeed * Time.fixedDeltaTime, 0, 1);
		}
		if (canBeDestoryed &&
			(ScreenPosition.x < -100 || ScreenPosition.x > gameSize.x + 100 ||
			ScreenPosition.y < -100 || ScreenPosition.y > gameSize.y + 100))
		{
			canBeDestoryed = false;
			transform.DOScale(0f, 0.2f).OnComplete(() => OnHide(this));
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		OnInteractionStarted();
		// A click that arrives during a drag leaves the drag motion alone.
		if (!isDragging)
		{
			inertiaFactor = 0f;
			FlyInRandomDirection();
		}
	}

	private void FlyInRandomDirection()
	{
		int angle = UnityEngine.Random.Range(0, 360);
		Vector3 rotVector = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1)) * new Vector3(1, 0, 0);
		Vector2 dir = new Vector2(rotVector.x, rotVector.y);

		// The nudge target is 50 units from the current position at the random angle.
		Vector2 endPosition = ScreenPosition + dir * 50f;

		int rot = UnityEngine.Random.Range(-5, 5);
		Sequence tween = DOTween.Sequence();
		tween.Append(DOTween.To(() => ScreenPosition, x => ScreenPosition = x,
			endPosition, 0.5f));

		tween.Join(
			transform.DOLocalRotate(new Vector3(0, 0, rot), 0.5f, RotateMode.LocalAxisAdd));
	}

	private Vector3 ScreenToWorld(Vector2 screenPos)
	{
		Vector3 resultPos = Vector3.zero;
		RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, Camera.main, out resultPos);
		return resultPos;
	}
}
