/*
 * Shows or hides loading objects in response to loading models, each view acting only on models of
 * its own LoadingViewType.
 */
using DG.Tweening;
using UnityEngine;

namespace Components.GamePropsStore.Scripts.View
{
    public class LoadingView: ModelingViewInTime<LoadingViewModel>
    {
        [SerializeField] private GameObject[] visibleGOs;
        [SerializeField] private LoadingViewType loadingViewType;
        [SerializeField] private GameObject tipsGo;

        protected override void UpdateModel(LoadingViewModel model, ref float timeTaken)
        {
            // Models that carry another LoadingViewType leave this view untouched.
            if (model.LoadingViewType != loadingViewType)
                return;
            visibleGOs.ForEach((g) => g.SetActive(model.UpdateLoadingView));
            // The tips object is hidden first and shown again only when ShowErrorTips is set, so
            // each model fully decides its state.
            tipsGo.SetActive(false);
            if(model.ShowErrorTips)
                tipsGo.SetActive(true);
        }
    }
    
    
    public class LoadingViewModel
    {
        /// <summary>
        /// A default model has type None and keeps everything hidden.
        /// </summary>
        public LoadingViewType LoadingViewType = LoadingViewType.None;
        public bool UpdateLoadingView = false;
        public bool ShowErrorTips;

        public LoadingViewModel()
        {
            UpdateLoadingView = false;
        }

        public LoadingViewModel(LoadingViewType loadingViewType, bool updateLoadingView, bool showErrorTips = false)
        {
            LoadingViewType = loadingViewType;
            UpdateLoadingView = updateLoadingView;
            ShowErrorTips = showErrorTips;
        }
    }
}
