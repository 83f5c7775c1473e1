/*
 * Lays out game logo items on an arc like a carousel and keeps one item selected at the front.
 * UpdateModel destroys the old items and builds one item per data entry, in the display order
 * given by SortedDataIndex. It then snaps to the selected item. A click or a horizontal swipe
 * calls MoveTo, which tweens a fractional index. SetTransforms places every item by its angular
 * distance from that index and reorders siblings by depth. Every tween uses this component as its
 * id, so enabling the component resumes the tweens, disabling pauses them, and rebuilding kills
 * them.
 */
using System;
using System.Linq;
using Components.AnimationTool;
using Components.UI;
using DG.Tweening;
using Nornerio.Bamboo.Prop.Data;
using Microsoft.Scripting.Utils;
using UnityEngine;

namespace Components.ServerEvent
{
    using ItemAndData = ValueTuple<GameLogoItemView, GameLogoListView.Data>;

    /// <summary>
    /// A single logo: UpdateView builds the game's appearance under propRoot at GameScale, wires
    /// the click and can trigger the Show animation.
    /// </summary>
    public class GameLogoItemView : MonoBehaviour
    {
        public class Data
        {
            public ServerGameType GameType;
            public float           GameScale;
            public Action          OnClick;
            public bool            TriggerAnim;
        }

        [SerializeField] 
        Components.Prop.PropAndRewardObjectConfig config;
        [SerializeField]
        FlagView                                   vGame;
        [SerializeField]
        Transform                                  propRoot;
        public Animator                            animator;

        public void UpdateView(Data data)
        {
            var prop = config.CreateAppearance(new PropertyAppearance {Body = data.GameType.ToString()});
            prop.transform.SetParent(propRoot, false);
            propRoot.localScale = Vector3.one * data.GameScale;

            // The lambda reads data.OnClick at click time instead of binding the delegate when the
            // listener is set.
            vGame.SetSingleListener(() => data.OnClick());

            if (data.TriggerAnim)
            {
                animator.SetTrigger(AnimatorHash.Show);
            }
        }
    }

    public class GameLogoListView : MonoBehaviour
    {
        public class Data
        {
            public ServerGameType GameType;
        }

        public class Model
        {
            public Data[]     AllData;
            public Data       SelectedData;
            /// <summary>
            /// Called after a click, once the move to the clicked item has started.
            /// </summary>
            public Action<Data> OnClickItem;
            /// <summary>
            /// Called after a swipe, with the item the selection landed on.
            /// </summary>
            public Action<Data> OnDragToItem;
            public bool       TriggerAnim;
        }

        [Serializable]
        public class Config
        {
            public Components.UI.UIDragCapture UiDragCapture;

            public GameLogoItemView ItemPrefab;
            public Transform ItemRoot;
            /// <summary>
            /// How many items one swipe moves the selection.
            /// </summary>
            public int ViewCountPerPage = 5;
            /// <summary>
            /// Degrees of arc between neighbouring items.
            /// </summary>
            public float Angle = 22;
            /// <summary>
            /// Maps an item's unit z onto scale through (z - y) / (x - y); with (-1, 1), z = -1
            /// gives scale 1 and z = 1 gives scale 0.
            /// </summary>
            public Vector2 Scale1To0Range = new Vector2(-1, 1);
            /// <summary>
            /// Items whose unit z is above this value get scale 0, which hides the back of the arc.
            /// </summary>
            public float Scale0Threshold = 0.5f;
            public Vector3 Radius = new Vector3(100, 0, 100);
            public float PropScale = 800;
            public float DragGameSeconds = 0.8f;
            public float SelectGameSeconds = 0.5f;
            public Ease MoveEase = Ease.OutCirc;
            /// <summary>
            /// Minimum horizontal pointer travel between drag start and stop for a drag to count as
            /// a swipe.
            /// </summary>
            public float Threshold;
        }

        [SerializeField]
        Config config;

        ItemAndData[]    _views;
        Action<Data>       _onDragToItem;
        int    _selectedIndex;
        Vector2 _startPos;

        void OnEnable()
        {
            DOTween.Play(this);
        }

        void OnDisable()
        {
            DOTween.Pause(this);
        }

        /// <summary>
        /// With five data entries, display slot 0 shows data 4, slot 1 shows data 2, and so on.
        /// </summary>
        static readonly int[] Sorted = new[] {4, 2, 0, 1, 3};
        public void UpdateModel(Model model)
        {
            // Stops any running tween first, so it cannot call SetTransforms on views that are
            // about to be destroyed.
            DOTween.Kill(this);

            if (_views != null)
            {
                _views.ForEach(view => Destroy(view.Item1.gameObject));
            }

            _onDragToItem = model.OnDragToItem;
            var dataArray = model.AllData;
            var count = model.AllData.Length;
            _views = new ItemAndData[count];
            _selectedIndex = 0;
            // 因为情况特殊, 为了展示的顺序为 wheel spin blacjack(seed) baccarat slots
            // Sorted 是记录了展示全部游戏类别时的下标
            // SortedDataIndex 获取展示当前游戏类别时的下标
            for (var index = 0; index < count; index++)
            {
                var dataIndex = SortedDataIndex(index, count);
                var data = dataArray[dataIndex];
                var view = Instantiate(config.ItemPrefab, config.ItemRoot);
                // The match is by reference, so SelectedData must be one of the AllData instances,
                // or slot 0 stays selected.
                var isSelected = data == model.SelectedData;
                view.UpdateView(new GameLogoItemView.Data
                {
                    GameType = data.GameType, GameScale = config.PropScale, OnClick = () =>
                    {
                        // The slot is looked up at click time by reference on the data.
                        var viewIndex = _views.FindIndex(vd => vd.Item2 == data);
                        MoveTo(viewIndex, config.SelectGameSeconds);
                        model.OnClickItem(data);
                    },
                    TriggerAnim = model.TriggerAnim && isSelected,
                });
                _views[index] = (view, data);
                if (isSelected)
                {
                    _selectedIndex = index;
                }

                view.name = string.Format("{0}-{1}-{2}", data.GameType, dataIndex, index);
            }

            // Snaps with no tween; _selectedIndex already equals the target here.
            MoveTo(_selectedIndex, 0);

            // Removing before adding keeps repeated UpdateModel calls from stacking duplicate drag
            // listeners.
            config.UiDragCapture.DragEvent.RemoveListener(OnDragHook);
            config.UiDragCapture.DragEvent.AddListener(OnDragHook);
        }


        /// <summary>
        /// Maps a display slot to a data index. Slots at or past 5 map to themselves. With 5 or
        /// more items, the Sorted table is used directly. With fewer, a centred window of Sorted is
        /// used. For all = 3 the offset is (5 - 3 + 1) / 2 = 1, so slots 0..2 map to 2, 0, 1. For
        /// all = 2 the offset is 2, so the slots map to 0, 1.
        /// </summary>
        public static int SortedDataIndex(int viewIndex, int all)
        {
            var fullCount = Sorted.Length;
            if (viewIndex >= fullCount)
            {
                return viewIndex;
            }

            if (all >= fullCount)
            {
                return Sorted[viewIndex];
            }

            var offset = (fullCount - all + 1) / 2;
            return Sorted[viewIndex + offset];
        }
        void MoveTo(int to, float moveTime)
        {
            // The old index is captured before the overwrite, so the tween runs from the previous
            // selection to the new one.
            float from = _selectedIndex;
            _selectedIndex = to;
            if (moveTime <= 0)
            {
                SetTransforms(to);
                return;
            }

            DOTween.To(SetTransforms, from, to, moveTime).SetEase(config.MoveEase).SetId(this);
        }

        /// <summary>
        /// index may be fractional during a tween. With Angle 22 and index 1.5, item 0 sits at -33
        /// degrees and item 2 at 11 degrees.
        /// </summary>
        void SetTransforms(float index)
        {
            for (int vi = 0; vi < _views.Length; vi++)
            {
                GetTransformConfig(config.Angle * (vi - index)).SetTransformAsLocalConfig(_views[vi].Item1.transform);
            }

            // Items farthest back (largest local z) become the first siblings and nearer ones
            // later, so the front items draw on top.
            var vi0 = 0;
            foreach (var tr in _views.Select(v => v.Item1.transform).OrderByDescending(tr => tr.localPosition.z))
            {
                tr.SetSiblingIndex(vi0++);
            }
        }

        /// <summary>
        /// Places an item on a circle: angle 0 gives unit (0, 0, -1) at scale 1; 90 degrees gives z
        /// = 0 and scale 0.5; 180 degrees gives z = 1, which passes the threshold, so scale 0.
        /// </summary>
        TransformConfig GetTransformConfig(float angle)
        {
            var range = config.Scale1To0Range;
            angle = Mathf.Clamp(angle, -180, 180) * Mathf.Deg2Rad;
            var value = new Vector3(Mathf.Sin(angle), 0, -Mathf.Cos(angle));
            var scale = value.z > config.Scale0Threshold ? 0 : (value.z - range.y) / (range.x - range.y);
            value = value.Mul(config.Radius);
            return new TransformConfig(value, scale * Vector3.one, Vector3.zero);
        }

        void OnDragHook(DragEventArgs data)
        {
            switch (data.Type)
            {
                case DragType.Start:
                    _startPos = data.EventData.position;
                    break;
                case DragType.Stop:
                    var dis = data.EventData.position - _startPos;
                    if (Math.Abs(dis.x) > config.Threshold)
                    {
                        // Dragging right (positive x) moves the selection toward lower indices.
                        var dir = dis.x > 0 ? -1 : 1;
                        // Example: selected 2, five per page, dragging left gives 7, which is
                        // clamped to the last index.
                        var to = _selectedIndex + config.ViewCountPerPage * dir;
                        if (to >= _views.Length)
                        {
                            to = _views.Length - 1;
                        }
                        else if (to < 0)
                        {
                            to = 0;
                        }

                        MoveTo(to, config.DragGameSeconds);
                        // MoveTo has already stored the new index, so this reports the landing
                        // item.
                        _onDragToItem(_views[_selectedIndex].Item2);
                    }
                    break;
            }
        }
    }
}
