/*
 * Cycles through the active items one at a time. Every itemHoldTime seconds it slides the current
 * item up and out of view and moves the next one up into place. Refresh must be called to collect
 * the items that are active at that moment. Until then, and while one or no item is active, Update
 * does nothing. Items are expected to rest at anchored Y 0 and are animated between -50 and 50.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 垂直滚动展示器
/// </summary>
public class VerticalScrollShowcase : MonoBehaviour
{
    [SerializeField] private float itemHoldTime = 5;
    [SerializeField] private RectTransform[] items;

    private RectTransform[] _activeItems;
    private int _currentIndex = -1;
    private float _nextChangeTime;

    private int NextIndex
    {
        get
        {
            // Repeat wraps past the end, so with 3 items, index 2 advances to 0. An index of -1
            // also advances to 0, which is how Refresh picks the first item.
            var nextIndex = (int) Mathf.Repeat(_currentIndex + 1, _activeItems.Length);
            if (nextIndex >= _activeItems.Length)
            {
                nextIndex = -1;
            }

            return nextIndex;
        }
    }
    
    public void Refresh()
    {
        UpdateActiveItems();
        // The current position is kept across refreshes while it is still in range; otherwise, and on
        // the first refresh, it starts at index 0.
        if (_currentIndex >= _activeItems.Length)
        {
            _currentIndex = -1;
        }
        if (_currentIndex < 0)
        {
            _currentIndex = NextIndex;
        }
    }

    private void UpdateActiveItems()
    {
        // Items that are null or inactive at the moment of the call are left out until the next
        // Refresh.
        _activeItems = items
            .Where(item => item != null && item.gameObject.activeSelf)
            .ToArray();
        PrettyLog.Log("updated active items: {0}", _activeItems.Length);
    }

    private RectTransform GetCurrentItem()
    {
        if (_currentIndex < 0)
        {
            return null;
        }
        return _activeItems[_currentIndex];
    }
    
    private RectTransform GetNextItem()
    {
        _currentIndex = NextIndex;
        return GetCurrentItem();
    }

    private void Update()
    {
        if (_activeItems == null || _activeItems.Length <= 1)
        {
            return;
        }

        if (Time.time < _nextChangeTime)
        {
            return;
        }
        // The first frame after Refresh already scrolls, because _nextChangeTime starts at 0.
        _nextChangeTime = Time.time + itemHoldTime;

        // GetNextItem advances _currentIndex, so the current item must be read before it is
        // called.
        var current = GetCurrentItem();
        var next = GetNextItem();
        DoScroll(current, next);
    }

    private void DoScroll(RectTransform current, RectTransform next)
    {
        // current equals next only when a single item is active, which Update already rules out.
        if (current != null && current != next)
        {
            current.DOAnchorPosY( 50, 0.3f);
            if (next != null)
            {
                // Placing the next item below its rest position makes it rise into place while the
                // current item rises out over the same 0.3 s.
                next.anchoredPosition = new Vector2( next.anchoredPosition.x, -50);
                next.DOAnchorPosY(0, 0.3f);
            }
        }
    }
}
