using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// A vertical scroll list that shows any number of models with at most cacheCount views: the
    /// content is sized for every row, and as it scrolls the views are moved to the rows in sight
    /// and bound to those rows' models.
    /// </summary>
    public class TrickScrollList<TView, TModel> where TView : Component
    {
        private ScrollRect _scrollRect;
        private Func<TView> _create;
        private Action<TView, TModel> _bind;
        private Vector2 _cellSize;
        private int _cacheCount;

        private readonly List<TView> _views = new List<TView>();
        private IList<TModel> _data = new List<TModel>();
        private int _firstIndex = -1;

        public void Init(ScrollRect scrollRect, Func<TView> create, Action<TView, TModel> bind, Vector2 cellSize, int cacheCount)
        {
            _scrollRect = scrollRect;
            _create = create;
            _bind = bind;
            _cellSize = cellSize;
            _cacheCount = Mathf.Max(1, cacheCount);
            _scrollRect.onValueChanged.AddListener(_ => Relayout(false));
        }

        /// <summary>
        /// Shows data (null is an empty list) and rebinds every view in sight.
        /// </summary>
        public void RefreshData(IList<TModel> data)
        {
            _data = data ?? new List<TModel>();
            var content = _scrollRect.content;
            if (content != null)
            {
                content.sizeDelta = new Vector2(content.sizeDelta.x, _cellSize.y * _data.Count);
            }
            Relayout(true);
        }

        private void Relayout(bool rebind)
        {
            var content = _scrollRect.content;
            float scrolled = content != null ? Mathf.Max(0f, content.anchoredPosition.y) : 0f;
            int first = _cellSize.y > 0f ? (int)(scrolled / _cellSize.y) : 0;
            first = Mathf.Max(0, Mathf.Min(first, _data.Count - _cacheCount));
            if (!rebind && first == _firstIndex) return;
            _firstIndex = first;

            for (int i = 0; i < _cacheCount; i++)
            {
                int index = first + i;
                if (index >= _data.Count)
                {
                    if (i < _views.Count) _views[i].gameObject.SetActive(false);
                    continue;
                }
                if (i >= _views.Count)
                {
                    var created = _create();
                    created.transform.SetParent(content, false);
                    _views.Add(created);
                }
                var view = _views[i];
                view.gameObject.SetActive(true);
                var rect = view.transform as RectTransform;
                if (rect != null)
                {
                    rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -_cellSize.y * index);
                }
                _bind(view, _data[index]);
            }
        }
    }
}
