/*
 * Mouse-driven dragging of a card on a UI canvas, plus selection from the card selector. Cards
 * under a CardSelect cannot be dragged; clicking one moves it to the sibling "Cards" object and
 * closes the selector. A drag saves the parent and position, moves the card onto the canvas
 * enlarged, and stops it blocking raycasts so the CardSlot or OrderSlot beneath receives OnDrop
 * and reparents it. If no slot took the card, OnEndDrag returns it. regionNum and prevRegionNum
 * track the card's region for OrderSlot; SetNextRegion locks the card until CardMove.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragNDrop : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    Vector2 pos;
    private RectTransform _rectTransform;
    private Canvas _mainCanvas;
    private CanvasGroup _canvasGroup;
    //Размер карты по умолчанию
    private float lastScale;
    //Следующая позиция для карты
    private Transform _nextPos;
    //Перемещается ли карта
    private bool isDragging;

    //Новый родитель при выборе новой карты из доступного выбора
    Transform parent;

    //Изменение размера карты при перемещении       
    [SerializeField]
    private float dragScaleFactor = 1.8f;
    [SerializeField]
    private Image _cardImage;
    public Image CardImage
    {
        set { _cardImage = value; }
    }    
    //Может ли перемещаться карта
    [SerializeField]
    private bool _isDragable = true;
    public bool IsDragable
    {
        get { return _isDragable; }
    }
    [SerializeField]
    private OrderSlot _orderSlot;   
    //Номер зоны карты
    [SerializeField]
    private int regionNum;
    //Прошлая номер зоны карты
    [SerializeField]
    private int prevRegionNum;
    //Метка того, что зона поменялась
    private bool isRegionChanged;

    private void Start()
    {
        // Only the x scale is stored, so the card is assumed to be uniformly scaled.
        lastScale = GetComponent<RectTransform>().transform.localScale.x;
        _canvasGroup = GetComponent<CanvasGroup>();
        _mainCanvas = GetComponentInParent<Canvas>();
        _rectTransform = GetComponent<RectTransform>();

    }

    //Начало перемещения карты
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Right and middle button drags are ignored so they never set isDragging.
        if (eventData.button != PointerEventData.InputButton.Left) //Проверяем кнопку мыши
        {
            return;
        }
        // Cards in the selector are chosen by clicking, not by dragging.
        if (transform.GetComponentInParent<CardSelect>())
        {
            return;
        }
        isDragging = true;
        // The parent and position saved here are where OnEndDrag returns the card when no slot
        // accepts it.
        parent = transform.parent;
        pos = transform.localPosition;

        if (_isDragable)
        {           
            if (GetComponentInParent<OrderSlot>() != null)
            {
                _orderSlot = GetComponentInParent<OrderSlot>();
                // prevRegionNum is only overwritten by a nonzero region, so it keeps the last real
                // region. A card going from region 2 to the hand keeps prev 2.
                if (regionNum != 0)
                {
                    prevRegionNum = regionNum;
                }
                regionNum = _orderSlot.GetRegion();                
                if(regionNum != 0)
                {
                    // regSprites is indexed by the region number itself and needs more entries
                    // than the highest region.
                    regImage.sprite = regSprites[regionNum];
                }
            }
            else if(GetComponentInParent<CardSlot>() != null)
            {
                if (regionNum != 0)
                {
                    prevRegionNum = regionNum;
                }
                // Region 0 means the card is in a hand slot.
                regionNum = 0;
                if (regionNum != 0)
                {
                    regImage.sprite = regSprites[regionNum];
                }
            }
            if (!GetComponentInParent<CardSelect>())
            {
                // With blocksRaycasts off, pointer raycasts pass through the card, so the slot
                // under the cursor receives OnDrop.
                _canvasGroup.blocksRaycasts = false;
                _rectTransform.transform.localScale = new Vector3(dragScaleFactor, dragScaleFactor, dragScaleFactor);
            }
            // While the card is a child of the canvas, OnEndDrag treats it as not yet placed.
            transform.SetParent(_mainCanvas.transform);
        }
    }

    //Ход перемещения
    public void OnDrag(PointerEventData eventData)
    {
        if(!isDragging)
        {
            return;
        }
        if (eventData.button == PointerEventData.InputButton.Right) //Проверка нажатии на правую кнопку мыши
        {           
            return;
        }
        if (eventData.button == PointerEventData.InputButton.Middle) //Проверка нажатии на среднюю кнопку мыши
        {            
            return;
        }
        if (transform.GetComponentInParent<CardSelect>())
        {
            return;
        }
        if (GetComponentInParent<CardSelect>() == null && _isDragable)
        {
            // Dividing by the canvas scale factor turns the screen-pixel delta into canvas units,
            // so the card follows the cursor at any resolution.
            _rectTransform.anchoredPosition += eventData.delta / _mainCanvas.scaleFactor;
            // The enlarged scale comes back if a pointer exit shrank the card during the drag.
            if (_rectTransform.localScale == new Vector3(lastScale, lastScale, lastScale))
            {
                _rectTransform.localScale = new Vector3(dragScaleFactor, dragScaleFactor, dragScaleFactor);
            }
        }
    }

    //Конец перемещения
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        if (transform.GetComponentInParent<CardSelect>())
        {
            return;
        }
        isDragging = false;

        _canvasGroup.blocksRaycasts = true;

        _rectTransform.transform.localScale = new Vector3(lastScale, lastScale, lastScale);

        // If the card is still on the canvas, no slot accepted the drop, so it goes back to its
        // saved parent and position; a slot that took it keeps its own placement.
        if (_rectTransform.parent == _mainCanvas.transform)
        {
            transform.SetParent(parent);
            transform.localPosition = pos;
            _rectTransform.transform.localScale = new Vector3(lastScale, lastScale, lastScale);
        }
    }
    //Выбор каоты из выпавших
    public GameObject cardSelect;
    //Выбор карты
    public void OnPointerClick(PointerEventData eventData)
    {
        if (GetComponentInParent<CardSelect>() != null && _isDragable)
        {
           // The card's parent is the selector, so this looks up "Cards" under the selector's
           // parent. Deactivating the selector then runs its OnDisable, which hides its buttons
           // and cleans up the remaining cards.
           transform.SetParent(transform.parent.parent.Find("Cards"));
            _rectTransform.transform.localScale = Vector3.one;
            cardSelect.SetActive(false);
        }
    }
    //Изображения в зонах
    [SerializeField]
    private Sprite[] regSprites;
    [SerializeField]
    private Image regImage;
    //Увелечение карт в выборе или в карточном слоте
    public void OnPointerEnter(PointerEventData eventData)
    {
        // A card grows on hover only inside a hand or order slot and only while it is at its
        // resting scale.
        if (_isDragable && _rectTransform.transform.localScale == new Vector3(lastScale, lastScale, lastScale))
        {
            if (transform.GetComponentInParent<CardSlot>() || transform.GetComponentInParent<OrderSlot>())
            {
                _rectTransform.transform.localScale = new Vector3(dragScaleFactor, dragScaleFactor, dragScaleFactor);
            }
        }
    }
    //Уменьшение карт в выборе или в карточном слоте
    public void OnPointerExit(PointerEventData eventData)
    {
        if (_rectTransform.transform.localScale == new Vector3(dragScaleFactor, dragScaleFactor, dragScaleFactor))
        {
            if (transform.GetComponentInParent<CardSlot>() || transform.GetComponentInParent<OrderSlot>())
            {
                _rectTransform.transform.localScale = new Vector3(lastScale, lastScale, lastScale);
            }
        }
    }

    public int GetCardRegion()
    {
        return regionNum;
    }

    public int GetPrevCardRegion()
    {
        return prevRegionNum;
    }
    
    /// <summary>
    /// Moves the card into another region's slot and locks it there: it can no longer be dragged,
    /// its CardStat is disabled, and its image drops to alpha 100 of 255. The lock stays until
    /// CardMove.
    /// </summary>
    public void SetNextRegion(int NextRegionNum, Transform nextSlot)
    {
        _nextPos = nextSlot;
        if (regionNum != 0)
        {
            prevRegionNum = regionNum;
        }
        regionNum = NextRegionNum;
        if (regionNum != 0)
        {
            regImage.sprite = regSprites[regionNum];
        }
        _isDragable = false;
        transform.GetComponent<CardStat>().enabled = false;
        _cardImage.color = new Color32(255, 255, 255, 100);
        transform.SetParent(_nextPos);
        transform.localPosition = Vector3.zero;
        isRegionChanged = true;
    }

    public bool GetDragableStatus()
    {
        return _isDragable;
    }
    public bool GetDraggingStatus()
    {
        return isDragging;
    }

    public void CardMove()
    {
        // Only a locked card is unlocked; full opacity and the CardStat component come back.
        if (!_isDragable)
        {
            _isDragable = true;
            transform.GetComponent<CardStat>().enabled = true;
            _cardImage.color = new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// This only backs up the current region into prevRegionNum; regionNum itself is unchanged.
    /// </summary>
    public void SetPrevRegion()
    {
        if (regionNum != 0)
        {
            prevRegionNum = regionNum;
        }
    }

    public void SetRegion(int newRegion)
    {
        regionNum = newRegion;
        if (regionNum != 0)
        {
            regImage.sprite = regSprites[regionNum];
        }
    }
}
