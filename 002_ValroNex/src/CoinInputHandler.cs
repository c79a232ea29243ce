/*
 * Turns pointer input on a collectible resource into an OnClick event that carries its
 * ResourceView and, when known, a world position. A click, a pointer entering, or a call to
 * CheckClick collects the resource once and disables the collider, so the same object is not
 * collected twice. Dragging raises OnClick each time the pointer moves far enough. After the view
 * reports that its jump is complete, LateUpdate also collects the resource, with no position, once
 * it lies outside the central area of the screen.
 */
using System;
using ValroNex;
using UnityEngine;
using UnityEngine.EventSystems;

public class CoinInputHandler : BaseMonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private ResourceView view;
    public event Action<ResourceView, Vector3?> OnClick = (v, p) => {};
    private float dragStartTime;
    private Vector2 dragStartPos = Vector2.zero;
    private Vector2 dragLastPos = Vector2.zero;
    private BoxCollider collider;
    //проверка координат после прыжка, на случай сломанного события проигрывания анимации
    private bool isCompleteJumping = false;

	void Awake ()
	{
	    collider = GetComponent<BoxCollider>();
        view = GetComponentInParent<ResourceView>();
	    if (view)
	    {
            view.CompleteJumping += OnCompleteJumping;
	    }
    }

    void OnEnable()
    {
        if (collider)
        {
            collider.enabled = true;
        }
        // Re-enabling restores the collider and waits again for a fresh jump completion.
        isCompleteJumping = false;
    }

    void LateUpdate()
    {
        if (view == null)
        {
            return;
        }

        if (!isCompleteJumping)
        {
            return;
        }

        if (!IsInCamera())
        {
            CallOnClick(view, null);
        }
    }

    private void OnCompleteJumping()
    {
        isCompleteJumping = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        this.dragStartPos = eventData.pointerCurrentRaycast.screenPosition;
        this.dragLastPos = eventData.pointerCurrentRaycast.screenPosition;
        dragStartTime = Time.time;
    }

    public void OnDrag(PointerEventData eventData)
    {
        var pc = eventData.pointerCurrentRaycast;
        var dragPos = pc.screenPosition;
        // 20f / 100f is 0.2 screen pixels, so almost any movement between drag events raises
        // OnClick, and this path does not disable the collider.
        if (Vector2.Distance(dragPos, this.dragLastPos) > 20f / 100f)
        {
            this.dragLastPos = eventData.pointerCurrentRaycast.screenPosition;
            this.OnClick(view, eventData.pointerCurrentRaycast.worldPosition);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        CallOnClick(view, eventData.pointerCurrentRaycast.worldPosition);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        CallOnClick(view, transform.position);
    }

    private bool IsInCamera()
    {
        var borders = CameraUtils.GetGameSize();
        var pos = Camera.main.WorldToScreenPoint(view.Position);
        // Keeps an 8% margin on each side: with a 1000 by 500 game size, x must lie in [80, 920)
        // and y in [40, 460).
        return pos.x >= borders.x * 0.08f && pos.x < borders.x * 0.92f && pos.y >= borders.y * 0.08f && pos.y < borders.y * 0.92f;
    }

    public void CheckClick()
    {
        CallOnClick(view, null);
    }


    void CallOnClick(ResourceView view, Vector3? pos)
    {
        if (collider)
        {
            collider.enabled = false;
        }
        this.OnClick(view, pos);
    }

}
