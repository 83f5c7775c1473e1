/*
 * Shows or hides the guild window. For the page that showModule selects, it passes that page's
 * model to the matching sub-view and returns that view's update task. Only the selected page's
 * view is updated; the other pages are left as they are.
 */
using System;
using System.Threading.Tasks;
using Components;
using Components.Team;
using UnityEngine;

namespace Consortia.View
{
    /// <summary>
    /// The guild window. showModule picks the page; the page's own model (review, log, members,
    /// notice) goes on to that page's view.
    /// </summary>
    public class ConsortiaView : ModelingView<ConsortiaView.Model>
    {
        /// <summary>
        /// Sub-views assigned in the inspector; if one is left unassigned, Forward skips its page.
        /// </summary>
        [SerializeField] private ReviewApplyWindow reviewApplyWindow;
        [SerializeField] private ConsortiaLogView logView;
        [SerializeField] private ConsortiaMembersView membersView;
        [SerializeField] private ModifyNoticeView modifyNoticeView;

        public override Task UpdateView(Model model)
        {
            // Visibility is set first, so a hidden window skips every page update.
            gameObject.SetActive(model.isShow);
            if (!model.isShow)
            {
                return Task.CompletedTask;
            }
            switch (model.showModule)
            {
                // Main has no sub-view of its own, so nothing is forwarded.
                case Module.Main:
                    return Task.CompletedTask;
                case Module.ReviewApply:
                    return Forward(reviewApplyWindow, model.reviewApplyModel);
                case Module.Log:
                    return Forward(logView, model.logModel);
                case Module.Members:
                    return Forward(membersView, model.membersModel);
                case Module.ModifyNotice:
                    return Forward(modifyNoticeView, model.modifyNoticeModel);
            }
            // Reached only for a showModule value that no case matches.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns a completed task when the view or the model is null, so a page without a model
        /// keeps its last state; otherwise it returns the view's own update task for the caller to
        /// await.
        /// </summary>
        private static Task Forward<T>(ModelingView<T> view, T model) where T : class
        {
            if (view == null || model == null)
            {
                return Task.CompletedTask;
            }
            return view.UpdateView(model);
        }

        public class Model
        {
            public bool isShow;
            public bool isFirstShow;
            public Module showModule;
            public Team teamInfo;
            public bool isLeader;
            public int applyAmount;
            public Action onOpenReviewApply;
            public Action onOpenLog;
            public Action<string> onOpenMemberList;
            public Action<bool> onOpenModifyNotice;
            public Action quitCall;
            public Action<bool> initChatView;
            public ReviewApplyWindow.Model reviewApplyModel;
            public ConsortiaLogView.Model logModel;
            public ConsortiaMembersView.Model membersModel;
            public ModifyNoticeView.Model modifyNoticeModel;
        }
    }
}
