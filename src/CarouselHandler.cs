/*
 * Snaps a horizontal ScrollRect carousel so one item sits in a fixed slot after the user drags it,
 * clicks an item, or presses the left or right buttons. Awake lays the items out in a row after a
 * leading padding child and hooks each item's click to ClampToItem. Each Update works out which
 * item is centred from the content's left offset and stores it in _LastCarouselItemInCenter. The
 * throttle coroutine reports that item through _OnNewItemInCenter once scrolling slows, and the
 * left and right steps start from it. Dragging cancels any running snap, releasing starts a glide
 * to the nearest slot, and each finished snap toggles the edge buttons.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CarouselHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public GameObject _MyContent;

    // HINT : This has ItemCount RectTransform children
    // The center child although doesn't live inside me
    RectTransform _MyContentRectTransform;
    ScrollRect _MyScrollRect;

    /// <summary>
    /// Invoked with the newly centred item, but only from OnNewItemInCenterThrottleCR and only once
    /// scroll speed is at or below _VelocityThreshold.
    /// </summary>
    public Action<CarouselItem> _OnNewItemInCenter;

    RectTransform _leftPadding;
    RectTransform _rightPadding;

    /// <summary>
    /// Fraction of the remaining distance ClampToCenter covers each frame; it must be above 0 for
    /// that glide to finish.
    /// </summary>
    public float _LerpFactor;

    /// <summary>
    /// Content x at Awake, taken as the position where the first item is centred; ClampToCenter
    /// measures every slot from it.
    /// </summary>
    float _InitialXMyContent = 0f;
    /// <summary>
    /// Item children follow the padding child, so child indices 1 to _ItemCount must exist and hold
    /// items.
    /// </summary>
    public int _ItemCount;
    /// <summary>
    /// Distance between neighbouring slots; Update, ClampToCenter and ClampToIndex all assume every
    /// item is this wide.
    /// </summary>
    public float _ItemWidth;

    /// <summary>
    /// Rewritten every frame by Update, then read by the throttle coroutine and by ClampTowardsLeft
    /// and ClampTowardsRight.
    /// </summary>
    CarouselItem _LastCarouselItemInCenter;
    /// <summary>
    /// Units per second used by ClampToIndex; a value of 0 keeps that glide from finishing.
    /// </summary>
    public float _ScrollSpeed;

    public float _VelocityThreshold;

    /// <summary>
    /// Kept so StopPreviousClamp can cancel a running snap; null when none is tracked.
    /// </summary>
    Coroutine _StartedClampToCenter = null;
    Coroutine _StartedClampToIndex = null;

    public Button _LeftClampingButton;
    public Button _RightClampingButton;

    void Awake()
    {
        _MyContentRectTransform = _MyContent.GetComponent<RectTransform>();
        _InitialXMyContent = _MyContentRectTransform.anchoredPosition.x;

        _MyScrollRect = GetComponent<ScrollRect>();

        _leftPadding = _MyContent.transform.GetChild(0).GetComponent<RectTransform>();

        // Running x for the next item's left edge, starting right after the padding, so padding
        // 100 and items 200 wide place items at 100, 300 and 500.
        float l_leftmostTrajectory = _leftPadding.rect.width;

        // HINT : Since index is 0 for leftmost padding
        // Starting from 1 to the total child count will get
        // us the center of the individual child-innings

        for (int l_idx = 1; l_idx <= _ItemCount; ++l_idx)
        {
            GameObject l_child = _MyContent.transform.GetChild(l_idx).gameObject;
            l_child.GetComponent<CarouselItem>()._OnClickedByUser += ClampToItem;
            RectTransform l_childRectTransform = l_child.GetComponent<RectTransform>();

            Vector2 l_oldSize = l_childRectTransform.sizeDelta;

            // Setting offsetMin alone would resize the item, so its old sizeDelta is put back on
            // the next line to keep its size.
            l_childRectTransform.offsetMin = new Vector2(l_leftmostTrajectory, 0f);
            l_childRectTransform.sizeDelta = l_oldSize;

            l_leftmostTrajectory += l_childRectTransform.rect.width;
        }
    }

    void OnEnable()
    {
        // Clears coroutines left from an earlier enable so only one throttle loop runs.
        StopAllCoroutines();
        StartCoroutine(OnNewItemInCenterThrottleCR());
    }

    public void OnBeginDrag(PointerEventData data)
    {
        // Stops any snap so it does not fight the user's drag.
        StopPreviousClamp();
    }

    void StopPreviousClamp()
    {
        if (_StartedClampToCenter != null)
        {
            StopCoroutine(_StartedClampToCenter);
            _StartedClampToCenter = null;
        }

        if (_StartedClampToIndex != null)
        {
            StopCoroutine(_StartedClampToIndex);
            _StartedClampToIndex = null;
        }
    }

    IEnumerator OnNewItemInCenterThrottleCR()
    {
        // HINT : Can be null
        CarouselItem l_knownLastCaroucelItemInCenter = _LastCarouselItemInCenter;
        // After this frame, the first loop pass announces the item Update found if it differs from
        // the one captured above, including when that capture was null.
        yield return null;

        while (true)
        {
            // HINT : While our velocity is too high,
            // Don't change any knownlastCarouselItem
            while (_MyScrollRect.velocity.magnitude > _VelocityThreshold)
            {
                yield return null;
            }

            if (l_knownLastCaroucelItemInCenter != _LastCarouselItemInCenter)
            {
                l_knownLastCaroucelItemInCenter = _LastCarouselItemInCenter;

                if (_OnNewItemInCenter != null)
                {
                    _OnNewItemInCenter(l_knownLastCaroucelItemInCenter);
                }
            }

            yield return null;
        }
    }

    void Update()
    {
        // Negated left offset, so scrolling the content leftwards gives a growing positive
        // distance.
        float l_abscissa = -_MyContentRectTransform.offsetMin.x;
        // With _ItemWidth 200, abscissa 0 gives ceil(0.5)=1, 150 gives ceil(1.25)=2 and 301 gives
        // ceil(2.005)=3; the clamp keeps overscroll on the first or last item, so child 0, the
        // padding, is never chosen.
        int l_indexInCenter = (int)Mathf.Ceil((l_abscissa + _ItemWidth / 2f) / _ItemWidth);
        l_indexInCenter = Mathf.Clamp(l_indexInCenter, 1, _ItemCount);
        _LastCarouselItemInCenter = _MyContent.transform.GetChild(l_indexInCenter).GetComponent<CarouselItem>();
    }

    public void OnEndDrag(PointerEventData data)
    {
        _StartedClampToCenter = StartCoroutine(ClampToCenter());
    }

    IEnumerator ClampToCenter()
    {
        // Waits a frame so the ScrollRect's inertia has started, then waits until horizontal speed
        // falls to the threshold, and zeroes velocity so inertia does not fight the glide.
        yield return null;
        while (Mathf.Abs(_MyScrollRect.velocity.x) > _VelocityThreshold)
        {
            yield return null;
        }
        _MyScrollRect.velocity = Vector2.zero;

        float xCurrent = _MyContentRectTransform.anchoredPosition.x;
        int l_nearestEvenIdx = 0;
        float l_xPosToClampTo = 0f;
        // The cast truncates toward zero: initial 0, current -250 and width 200 give
        // (250+100)/200=1.75, so index 1 and target -200; results from overscroll past the first
        // item become 0 here or in the clamp.
        l_nearestEvenIdx = (int)((_InitialXMyContent - xCurrent + _ItemWidth / 2f) / _ItemWidth);
        l_nearestEvenIdx = Mathf.Clamp(l_nearestEvenIdx, 0, _ItemCount - 1);

        l_xPosToClampTo = _InitialXMyContent - (l_nearestEvenIdx * _ItemWidth);
        while (Mathf.Abs(_MyContentRectTransform.anchoredPosition.x - l_xPosToClampTo) > 0.001f)
        {
            // Moves a fixed fraction of the remaining gap each frame, not scaled by time, so the
            // approach slows near the target.
            float newX = Mathf.Lerp(_MyContentRectTransform.anchoredPosition.x, l_xPosToClampTo, _LerpFactor);
            Vector2 newVector = new Vector2(newX, _MyContentRectTransform.anchoredPosition.y);
            _MyContentRectTransform.anchoredPosition = newVector;

            yield return null;
        }

        // Lands exactly on the target once within 0.001, so later index maths sees a whole
        // multiple of _ItemWidth.
        Vector2 l_temp = _MyContentRectTransform.anchoredPosition;
        l_temp.x = l_xPosToClampTo;
        _MyContentRectTransform.anchoredPosition = l_temp;

        // Left is disabled on the first slot and right on the last; with one item both are
        // disabled.
        if (l_nearestEvenIdx == 0)
        {
            _LeftClampingButton.interactable = false;
        }
        else
        {
            _LeftClampingButton.interactable = true;
        }

        if (l_nearestEvenIdx == _ItemCount - 1)
        {
            _RightClampingButton.interactable = false;
        }
        else
        {
            _RightClampingButton.interactable = true;
        }
    }

    IEnumerator ClampToIndex(int idx)
    {
        yield return null;
        // Read once, then tracked in this local while localPosition moves by the same amount each
        // frame; idx is zero-based, so idx 2 with width 200 targets -400.
        float l_inlineMyOffset = _MyContentRectTransform.offsetMin.x;
        float l_inlineTargetOffset = -_ItemWidth * idx;

        while (Mathf.Abs(l_inlineTargetOffset - l_inlineMyOffset) > 0.001f)
        {
            // Min and Max below stop overshoot; speed 1000 at 0.016 s gives 16 units per frame,
            // about 25 frames for 400 units.
            float l_inlineScrollDelta = _ScrollSpeed * Time.smoothDeltaTime;

            if (l_inlineMyOffset < l_inlineTargetOffset)
            {
                float l_inlineNewOffset = Mathf.Min(l_inlineTargetOffset, l_inlineMyOffset + l_inlineScrollDelta);
                Vector3 l_inlineNewLocalPos = _MyContentRectTransform.localPosition
                    + new Vector3(l_inlineNewOffset - l_inlineMyOffset, 0f, 0f);

                _MyContentRectTransform.localPosition = l_inlineNewLocalPos;
                l_inlineMyOffset = l_inlineNewOffset;
            }
            else
            {
                float l_inlineNewOffset = Mathf.Max(l_inlineTargetOffset, l_inlineMyOffset - l_inlineScrollDelta);
                Vector3 l_inlineNewLocalPos = _MyContentRectTransform.localPosition
                    - new Vector3(l_inlineMyOffset - l_inlineNewOffset, 0f, 0f);

                _MyContentRectTransform.localPosition = l_inlineNewLocalPos;
                l_inlineMyOffset = l_inlineNewOffset;
            }
            yield return null;
        }

        if (idx == 0)
        {
            _LeftClampingButton.interactable = false;
        }
        else
        {
            _LeftClampingButton.interactable = true;
        }

        if (idx == _ItemCount - 1)
        {
            _RightClampingButton.interactable = false;
        }
        else
        {
            _RightClampingButton.interactable = true;
        }
    }

    void InstantClampToIndex(int idx)
    {
        // Same targeting as ClampToIndex, applied in one step with no coroutine.
        float l_inlineMyOffset = _MyContentRectTransform.offsetMin.x;
        float l_inlineTargetOffset = -_ItemWidth * idx;

        if (l_inlineMyOffset < l_inlineTargetOffset)
        {
            Vector3 l_inlineNewLocalPos = _MyContentRectTransform.localPosition
                + new Vector3(l_inlineTargetOffset - l_inlineMyOffset, 0f, 0f);

            _MyContentRectTransform.localPosition = l_inlineNewLocalPos;
        }
        else
        {
            Vector3 l_inlineNewLocalPos = _MyContentRectTransform.localPosition
                - new Vector3(l_inlineMyOffset - l_inlineTargetOffset, 0f, 0f);

            _MyContentRectTransform.localPosition = l_inlineNewLocalPos;
        }

        if (idx == 0)
        {
            _LeftClampingButton.interactable = false;
        }
        else
        {
            _LeftClampingButton.interactable = true;
        }

        if (idx == _ItemCount - 1)
        {
            _RightClampingButton.interactable = false;
        }
        else
        {
            _RightClampingButton.interactable = true;
        }
    }

    public void ClampToItem(CarouselItem ci)
    {
        // HINT : Offset from left childs
        // Starting from 1 to the total child count will get
        // us the center of the individual child-innings
        for (int l_idx = 1; l_idx <= _ItemCount; ++l_idx)
        {
            // Matched by reference; child index l_idx maps to zero-based slot l_idx - 1, and an
            // item that is not found leaves the carousel where it is.
            CarouselItem l_iCarouseleItem = _MyContent.transform.GetChild(l_idx).GetComponent<CarouselItem>();

            if (l_iCarouseleItem == ci)
            {
                StopPreviousClamp();

                _StartedClampToIndex = StartCoroutine(ClampToIndex(l_idx - 1));
            }
        }
    }

    public void InstantClampToItem(CarouselItem ci)
    {
        // HINT : Offset from left childs
        // Starting from 1 to the total child count will get
        // us the center of the individual child-innings
        for (int l_idx = 1; l_idx <= _ItemCount; ++l_idx)
        {
            CarouselItem l_iCarouseleItem = _MyContent.transform.GetChild(l_idx).GetComponent<CarouselItem>();

            if (l_iCarouseleItem == ci)
            {
                StopPreviousClamp();

                InstantClampToIndex(l_idx - 1);
            }
        }
    }

    public CarouselItem[] GetAllCarouselItems()
    {
        // Items in child order with the padding skipped, so array index equals the slot index
        // ClampToIndex takes.
        CarouselItem[] l_ret = new CarouselItem[_ItemCount];

        for (int l_idx = 1; l_idx <= _ItemCount; ++l_idx)
        {
            l_ret[l_idx - 1] = _MyContent.transform.GetChild(l_idx).GetComponent<CarouselItem>();
        }

        return l_ret;
    }

    public void ClampTowardsLeft()
    {
        // Counts up to the centred item's slot; if it is not found the count ends at _ItemCount -
        // 1, and with no items it stays -1, which skips the step.
        int l_indexInCenter = -1;

        foreach (CarouselItem l_ci in GetAllCarouselItems())
        {
            ++l_indexInCenter;

            if (l_ci == _LastCarouselItemInCenter)
            {
                break;
            }
        }

        if (l_indexInCenter > 0)
        {
            StopPreviousClamp();
            _StartedClampToIndex = StartCoroutine(ClampToIndex(l_indexInCenter - 1));
        }
    }

    public void ClampTowardsRight()
    {
        int l_indexInCenter = -1;

        foreach (CarouselItem l_ci in GetAllCarouselItems())
        {
            ++l_indexInCenter;

            if (l_ci == _LastCarouselItemInCenter)
            {
                break;
            }
        }

        // An unfound centre item counts as the last slot, so no step is taken.
        if (l_indexInCenter < _ItemCount - 1)
        {
            StopPreviousClamp();
            _StartedClampToIndex = StartCoroutine(ClampToIndex(l_indexInCenter + 1));
        }
    }
}
