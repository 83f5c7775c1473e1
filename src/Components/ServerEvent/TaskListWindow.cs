/*
 * Displays the task list window. When the model says to show, it wires the close button and sizes
 * the window to the task count. It then fills one progress view per task, refreshes the 3D masks
 * and plays the in animation. Otherwise it plays the out animation. The disabled prefab is the
 * template, and each clone is registered with the scroll container's mask set.
 */
using System;
using System.Collections.Generic;
using Components.UI;
using DG.Tweening;
using Nornerio.Bamboo.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ServerEvent
{
    public class TaskListWindow : ModelingViewInTime<TaskListWindow.Model>
    {
        [Serializable]
        public class Model
        {
            public bool isShow;
            public List<TaskProgressModel> taskModels;
            public Action onClose;
        }
        
        [SerializeField] FlagView _closeBtn;
        [SerializeField] TaskProgressView _TaskrogressViewPrefab;
        [SerializeField] ScrollRect _scrollRect;
        [SerializeField] ScrollRectContainer _scrollRectContainer;

        /// <summary>
        /// Indexed by item count minus one. Counts beyond the array use the last height, and at
        /// least one entry is required.
        /// </summary>
        [SerializeField] float[] _windowHeights;

        [SerializeField] Components.UIAnimation.UIAnimationInOutPlaylist uiAnim;
        
        private void Awake()
        {
            // Hides the template so it never shows as a list item itself.
            _TaskrogressViewPrefab.gameObject.SetActive(false);
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (model.isShow)
            {
                _closeBtn.SetSingleListener(() => model.onClose());

                // Height depends on the count; an empty list uses the first height.
                SetWindowHeight(model.taskModels.Count);
                listView.Update((view, i) =>
                    {
                        TaskProgressModel m = model.taskModels[i];
                        view.name = m.Title;
                        view.UpdateView(m);
                    },
                    model.taskModels.Count,
                    CreateProgressTaskView);
            
                _scrollRectContainer.Update3DMasks();

                // Masks are updated before the animation and again when it completes, so they are
                // current at both the start and the end position.
                uiAnim.PlayIn().tween.OnComplete(() =>
                {
                    _scrollRectContainer.Update3DMasks();
                });
            }
            else
            {
                uiAnim.PlayOut();
            }
        }

        void OnEnable()
        {
            _scrollRectContainer.Update3DMasks();
        }

        void SetWindowHeight(int itemCount)
        {
            // With three heights, 0 items gives index 1 and the first height. Two items gives the
            // second height. Five items is clamped to 3, giving the last height.
            int windowHeightIndex = Math.Max(1, Math.Min(itemCount, _windowHeights.Length));
            RectTransform windowRectTran = transform as RectTransform;
            windowRectTran.sizeDelta = new Vector2(windowRectTran.sizeDelta.x, _windowHeights[windowHeightIndex - 1]);
        }

        void Close()
        {
            this.gameObject.SetActive(false);
        }

        TaskProgressView CreateProgressTaskView()
        {
            // Clones go under the template's parent and are activated there. Their masks are added
            // so the container can update them.
            var view = Instantiate(_TaskrogressViewPrefab, _TaskrogressViewPrefab.transform.parent, false);
            view.gameObject.SetActive(true);
            _scrollRectContainer.AddScrollRect3DMask(view.mask3D);
            return view;
        }
        
        private ListView<TaskProgressView> listView = new ListView<TaskProgressView>();
    }
}
