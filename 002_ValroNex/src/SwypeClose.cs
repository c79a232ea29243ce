/*
 * Closes the assigned shop panel when a drag moves down more than 100 pixels from its start.
 * OnDrag adds each frame's time and checks only after 0.1 s has built up; if the drag is still
 * short, the timer resets to zero.
 */
using ValroNex.Farm.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SwypeClose : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private BaseShopPanel shopPanel;

    private float trackTimeDrag;
    private float beginPositionY;

    public void OnBeginDrag(PointerEventData eventData)
    {
        beginPositionY = eventData.position.y;
        
    }

    public void OnDrag(PointerEventData data)
    {
        trackTimeDrag += Time.deltaTime;
        if (trackTimeDrag <= 0.1f) return;

        if (DragFault(data.position.y))
        {
            shopPanel.Close();
        }
        else
        {
            trackTimeDrag = 0f;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        
    }

    private bool DragFault(float position)
    {
        return beginPositionY - position > 100;
    }
}
