/*
 * Drop target for a numbered region, and it accepts only cards that are dragable and being
 * dragged. A card from the hand whose previous region is this one or none is placed here and stays
 * movable. A card from the hand with another previous region, or a card from a different region,
 * goes through SetNextRegion and is locked. A card from this same region is simply placed back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class OrderSlot : MonoBehaviour, IDropHandler
{
    [SerializeField]
    private int region;

    public void OnDrop(PointerEventData eventData)
    {
        var otherItemTransform = eventData.pointerDrag.transform;
        DragNDrop drag = otherItemTransform.GetComponent<DragNDrop>();
        if (drag.GetDragableStatus() && drag.GetDraggingStatus())
        {
            if (drag.GetCardRegion() == 0)
            {
                // A previous region of 0 means the card has never been in a region.
                if(drag.GetPrevCardRegion() == region || drag.GetPrevCardRegion() == 0)
                {
                    otherItemTransform.SetParent(transform);
                    otherItemTransform.localPosition = Vector3.zero;
                    drag.SetRegion(region);
                }
                else
                {
                    drag.SetNextRegion(region, transform);
                }
            }
            else if (drag.GetCardRegion() != region)
            {
                drag.SetNextRegion(region, transform);
            }
            else
            {
                otherItemTransform.SetParent(transform);
                otherItemTransform.localPosition = Vector3.zero;
            }
        }
    }

    public int GetRegion()
    {
        return region;
    }
}
