/*
 * Hand slot drop target: a card that is dragable and currently being dragged records its region as
 * previous, then becomes this slot's child at the slot's origin. HandEmpty reports whether the
 * slot holds no child.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class CardSlot : MonoBehaviour, IDropHandler
{
    Transform otherItemTransform;

    public void OnDrop(PointerEventData eventData)
    {
        otherItemTransform = eventData.pointerDrag.transform;
        if (otherItemTransform.GetComponent<DragNDrop>().GetDragableStatus() && otherItemTransform.GetComponent<DragNDrop>().GetDraggingStatus())
        {
            otherItemTransform.GetComponent<DragNDrop>().SetPrevRegion();
            otherItemTransform.SetParent(transform);
            otherItemTransform.localPosition = Vector3.zero;
        }
    }

    public bool HandEmpty()
    {
        return transform.childCount == 0;
    }
}
