/*
 * Drives a PlayerListView from Model messages. UpdateView ignores models for other layout types,
 * except ClearSelection. For a matching model it hides on Hide; otherwise it shows itself,
 * rebuilds the list, and wires the previous, next and close buttons. The list's SelectionChanged
 * is routed to PostResult, which passes the PropInfo of each selected user to the model's
 * OnSelection, and scroll changes refresh whether the paging buttons are interactable. The last
 * shown model is kept in _model for PostResult and OnClickCancel. Test builds ten sample users so
 * the view can be tried from the context menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Components.Attributes;
using Components.User;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using UI.Extensions.RecyclerView;
using UI.Extensions.RecyclerView.Sample;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents.Runtime.Script.Ext;
using Random = UnityEngine.Random;

namespace Components.UI.PlayerList
{
    public class SelectPlayerModelingView : ModelingView<SelectPlayerModelingView.Model>
    {
        public class Model
        {
            public enum ActionType
            {
                Show,
                Hide,
                ClearSelection
            }

            public PlayerListLayoutType ListLayoutType;

            public IList<IUserInfoAdapter> UserInfos;

            public SelectionMethod SelectionMethod;
            /// <summary>
            /// Receives the PropInfo of the current selection each time it changes.
            /// </summary>
            public Action<IEnumerable<UserPropInfo>> OnSelection;

            public ActionType Action;

            public Action OnClickClose;

            /// <summary>
            /// When true, scrolling and the paging buttons are turned off if every user fits in the
            /// viewport.
            /// </summary>
            public bool AutoDisableScroll;

            /// <summary>
            /// The Hide model carries a layout type so that only the matching view hides.
            /// </summary>
            public static Model Hide(PlayerListLayoutType listLayoutType)
            {
                return new Model
                {
                    Action = ActionType.Hide,
                    ListLayoutType = listLayoutType,
                };
            }

            /// <summary>
            /// No layout type is set; UpdateView lets this action through to every view.
            /// </summary>
            public static Model ClearSelection()
            {
                return new Model
                {
                    Action = ActionType.ClearSelection
                };
            }
        }

        /// <summary>
        /// Minimal adapter used only by Test.
        /// </summary>
        private class TestUserInfoAdapter : IUserInfoAdapter
        {
            public UserPropInfo PropInfo { get; set; }
            public UserActivity LatestActivity { get; set; }
        }

        [SerializeField]
        private PlayerListView _playerListView;

        [SerializeField]
        private Vector2 elementSize = new Vector2(100, 100);

        [SerializeField]
        private int viewPortSize = 6;

        [SerializeField]
        private Button btnPrev;

        [SerializeField]
        private Button btnNext;

        [SerializeField]
        [AllowNone]
        private Button btnClose;

        [SerializeField]
        [AllowNone]
        private Animator animator;

        [SerializeField]
        private PlayerListLayoutType listLayoutType;

        private Model _model;

        public override Task UpdateView(Model model)
        {
            // Models are shared across layouts; each view reacts only to its own layout type,
            // except for clear-selection, which carries no layout type and applies to every view.
            if (model.Action != Model.ActionType.ClearSelection && model.ListLayoutType != listLayoutType)
                return Task.CompletedTask;

            if (model.Action == Model.ActionType.Hide)
            {
                // Only deactivates the object; the list itself is not destroyed.
                base.gameObject.SetActive(false);
            }
            else if (model.Action == Model.ActionType.ClearSelection)
            {
                _playerListView.ClearSelection();
            }
            else
            {
                base.gameObject.SetActive(true);
                if (animator != null)
                    animator.SetTrigger("appear");
                
                _model = model;
                // For example, with viewPortSize 6: 10 users enable scrolling; 4 users with
                // AutoDisableScroll disable it; 4 users without it keep scrolling on.
                var enableScroll = model.UserInfos.Count > viewPortSize || !model.AutoDisableScroll;
                // The visible count is capped at the user count, so 4 users give a viewport of 4.
                _playerListView.Create(model.UserInfos, Mathf.Min(viewPortSize, model.UserInfos.Count), elementSize, enableScroll, model.SelectionMethod);
                // Assigned rather than added, so each Show replaces the previous handlers.
                _playerListView.SelectionChanged = PostResult;
                _playerListView.ScrollPositionChanged = UpdateBtnStatus;

                if (enableScroll)
                {
                    // Listeners are only set when scrolling is on; otherwise the buttons are
                    // hidden below.
                    btnPrev.onClick.SetListener(_playerListView.ScrollToPrevPage);
                    btnNext.onClick.SetListener(_playerListView.ScrollToNextPage);
                }

                btnPrev.gameObject.SetActive(enableScroll);
                btnNext.gameObject.SetActive(enableScroll);

                // btnClose is optional and is shown only when the model supplies a close callback.
                if (btnClose != null)
                {
                    if (model.OnClickClose == null)
                    {
                        btnClose.gameObject.SetActive(false);
                    }
                    else
                    {
                        btnClose.gameObject.SetActive(true);
                        btnClose.onClick.SetListener(() => model.OnClickClose());
                    }
                }

                // Sets the initial paging-button state, since creating the list does not go
                // through ScrollPositionChanged here.
                UpdateBtnStatus();
            }

            return Task.CompletedTask;
        }

        private void UpdateBtnStatus()
        {
            btnNext.interactable = _playerListView.CanMoveNext();
            btnPrev.interactable = _playerListView.CanMovePrev();
        }

        private void PostResult()
        {
            // Sends each selected user's PropInfo, in the order the selection reports them.
            _model.OnSelection?.Invoke(_playerListView.GetAllSelections().Select(s => s.PropInfo));
        }

        private void OnClickOk()
        {
            PostResult();
        }

        private void OnClickCancel()
        {
            // Cancel reports an empty sequence rather than null.
            _model.OnSelection?.Invoke(Enumerable.Empty<UserPropInfo>());
        }

        public void OnClickTestCreate()
        {
            Test();
        }

        public void OnClickTestDestroy()
        {
            _playerListView.Destroy();
        }

        [ContextMenu("Test")]
        private void Test()
        {
            // ListLayoutType is left at its default, so the view reacts only if its own
            // listLayoutType equals that default. The integer Random.Range(1, 16) gives game types
            // 1 to 15.
            UpdateView(new Model()
            {
                UserInfos = Enumerable.Range(1, 10).Select(i =>
                    new TestUserInfoAdapter()
                    {
                        PropInfo = new UserPropInfo()
                        {
                            userName = $"test_user_{i}",
                            nickName = $"test_nick_{i}",
                            avatarGender = i % 2 == 0 ? StoredAvatarGenderType.MALE : StoredAvatarGenderType.FEMALE
                        },
                        LatestActivity = new UserActivity()
                        {
                            UserName = $"test_user_{i}",
                            Type = i % 2 == 0 ? UserActivityType.Add : UserActivityType.Join,
                            Location = new GameHyperlink()
                            {
                                gameType = (ServerGameType)Random.Range(1, 16),
                                serverName = "测试倍场"
                            }
                        }
                    }).ToArray<IUserInfoAdapter>(),
                SelectionMethod = SelectionMethod.Single,
                OnSelection = ret => Debug.Log($"selected: {ret.Select(i => i.userName).Format(", ")}")
            });
        }
    }
}
