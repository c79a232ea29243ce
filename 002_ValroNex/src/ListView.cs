/*
 * Scrolling list that keeps a reusable pool of row views built from one element prefab. SetValues
 * or SetFillAction call Invalidate, which first creates any missing rows and then sizes the
 * content. The content's size along the chosen axis is the element size times the value count, and
 * each value is passed with its row to FillAction. Rows beyond the value count are hidden, not
 * destroyed. SetSelection and Step move the content with DOTween; Step clamps the move to the
 * scrollable bounds.
 */
using System;
using System.Collections.Generic;
using ValroNex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(ScrollRect))]
public class ListView : BaseMonoBehaviour
{
    public enum ListType
    {
        Vertical,
        Horizontal
    }

    [SerializeField] private GameObject content;
    [SerializeField] private GameObject element;
    [GetComponent(ComponentLocation.Self)] private ScrollRect scrollRect;
    [SerializeField] private ListType listType;
    /// <summary>
    /// Starts as a no-op, so UpdateViews can run before any fill action is set.
    /// </summary>
    private Action<object, ListElement> FillAction = (a, b) => { };
    private List<object> values = new List<object>();
    /// <summary>
    /// The pool only grows; PopulateElements adds rows and UpdateViews hides the extras.
    /// </summary>
    private List<ListElement> views = new List<ListElement>();

    private float minX, maxX;
    private bool isInitialized;

    public List<object> Values { get { return values; } }
    public List<ListElement> Views { get { return views; } }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// This can run from Awake or from SetFillAction, whichever comes first. The flag keeps BuildUp
    /// and the StartPosition capture to a single run.
    /// </summary>
    public void Init()
    {
        if (isInitialized) return;

        BuildUp();

        StartPosition = content.GetComponent<RectTransform>().transform.localPosition;
        isInitialized = true;
    }

    /// <summary>
    /// A null action is ignored and keeps the previous one. A non-null action triggers Invalidate,
    /// so existing rows are refilled at once.
    /// </summary>
    public void SetFillAction(Action<object, ListElement> action)
    {
        if (null != action)
        {
            if (!isInitialized)
            {
                Init();
            }
            FillAction = action;
            Invalidate();
        }
    }

    public void SetSelection(int position, bool instant = false)
    {
        var _dimension = new Vector2();
        _dimension = GetComponent<RectTransform>().rect.size / 2;

        var _singleSize = new Vector2();
        _singleSize = element.GetComponent<RectTransform>().rect.size;

        var _currentBaseContentPosition = content.GetComponent<RectTransform>().transform.localPosition;
        // Positions below 1 are treated as the first element.
        if (position <= 0)
            position = 1;

        // This centres element `position` on the left edge of the content. With element width 100
        // and position 3, the target x is -250. If 250 is less than half the view width, x becomes
        // minus that half width instead.
        _currentBaseContentPosition.x = -_singleSize.x * (position - .5f);
        if (-_currentBaseContentPosition.x < _dimension.x)
            _currentBaseContentPosition.x = -_dimension.x;

        float _baseSelectContetnX = content.GetComponent<RectTransform>().sizeDelta.x;
        float _distanceEnd = _currentBaseContentPosition.x + _baseSelectContetnX;
        float _maskEndEdge = scrollRect.GetComponent<RectTransform>().rect.xMax;

        // If the content's right end would land left of the mask's right edge, x is shifted so the
        // two edges line up.
        if (_distanceEnd < _maskEndEdge)
        {
            _currentBaseContentPosition.x = -_baseSelectContetnX + _maskEndEdge;
        }
        // When the content is narrower than the view, the offset is replaced by -xMax of the mask.
        if (_baseSelectContetnX / 2 < _dimension.x)
            _currentBaseContentPosition.x = -_maskEndEdge;

        if (instant)
        {
            content.GetComponent<RectTransform>().localPosition = _currentBaseContentPosition;
        }
        else
        {
            content.GetComponent<RectTransform>().DOLocalMove(_currentBaseContentPosition, 0.2f);
        }
    }

    public Vector3 StartPosition { get; set; }

    /// <summary>
    /// The element prefab's sizeDelta sets the content size. For example, an element of 100x80 with
    /// 5 values in a horizontal list gives 500x80.
    /// </summary>
    public void UpdateViews()
    {
        if (scrollRect == null)
        {
            return;
        }

        Vector2 contentSize = element.GetComponent<RectTransform>().sizeDelta;

        if (listType == ListType.Horizontal)
        {
            scrollRect.horizontal = true;
            scrollRect.vertical = false;
            contentSize.x *= values.Count;
        }
        else
        {
            scrollRect.horizontal = false;
            scrollRect.vertical = true;
            contentSize.y *= values.Count;
        }

        content.GetComponent<RectTransform>().sizeDelta = contentSize;
        for (int i = 0; i != views.Count; ++i)
        {
            if (i >= values.Count)
            {
                views[i].gameObject.SetActive(false);
                continue;
            }

            FillAction(values[i], views[i]);
            // Each visible row has its z and rotation reset, so instantiated rows stay flat in the
            // content plane.
            Vector3 views_I_position = views[i].transform.localPosition;
            views_I_position.z = 0;
            views[i].transform.localPosition = views_I_position;
            views[i].transform.localEulerAngles = Vector3.zero;
            views[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The items are copied into the internal list, so later changes to the caller's list are not
    /// seen.
    /// </summary>
    public void SetValues(List<object> values)
    {
        this.values.Clear();
        this.values.AddRange(values);
        Invalidate();
    }

    /// <summary>
    /// Only the shortfall is created. With 3 rows and 7 values, 4 prefab copies are added under the
    /// content at unit scale.
    /// </summary>
    public void PopulateElements()
    {
        if (values.Count > views.Count)
        {
            for (int i = values.Count - views.Count, j = 0; j != i; ++j)
            {
                var newItem = Instantiate(element);
                newItem.transform.SetParent(content.transform);
                newItem.transform.localScale = Vector3.one;
                views.Add(newItem.GetComponent<ListElement>());
            }
        }
    }

    public void Invalidate()
    {
        // Rows must exist before UpdateViews indexes into them with the value count.
        PopulateElements();
        UpdateViews();
    }

    /// <summary>
    /// minX is the view width minus the content width. For example, content of 1000 and a view of
    /// 400 give -600, so the content can scroll left until its right edge meets the view.
    /// </summary>
    private void RecalculateListBounds()
    {
        var width = scrollRect.GetComponent<RectTransform>().rect.width;
        minX = -scrollRect.content.rect.width + width;
        maxX = 0;
    }

    public void Step(float delta, float time = .5f)
    {
        RecalculateListBounds();

        var newPosition = Mathf.Clamp(scrollRect.content.anchoredPosition.x + delta, minX, maxX);
        scrollRect.content.DOAnchorPosX(newPosition, time);
    }

    /// <summary>
    /// This subtracts the content width from its local position's x and converts the point with
    /// TransformPoint.
    /// </summary>
    public Vector3 GetLeftPosition()
    {
        var rectTransform = scrollRect.content.GetComponent<RectTransform>();

        Vector2 anchorDelta = rectTransform.localPosition - new Vector3(rectTransform.sizeDelta.x, 0, 0);
        return rectTransform.TransformPoint(anchorDelta);
    }
}
