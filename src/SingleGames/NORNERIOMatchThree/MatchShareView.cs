/*
 * Offers a share button for the match-three result on non-PC builds. The button is hidden when a
 * game starts and shown when it ends, along with a challenge text naming the current user.
 * Pressing it shows the share overlay, hides the listed objects and asks the global scene's share
 * controller for a screenshot from targetCamera. Both are restored once the controller's callback
 * runs.
 */
using System.Threading.Tasks;
using Components;
using Components.EventHubSystem;
using Components.Game.MatchThree.LevelData;
using Components.GlobalScene;
using Components.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SingleGames.NORNERIOMatchThree
{
    public class MatchShareView : MonoBehaviour, IEventListenerInScene
    {
        [SerializeField] private FlagView btnShare;
        [SerializeField] private GameObject[] hideWhenShare;
        [SerializeField] private Camera targetCamera;
        [SerializeField] private GameObject matchThreeShare;
        [SerializeField] private Text shareText;

        /// <summary>
        /// Resolved from the controller hub on each access. The as cast yields null if the
        /// controller is not a GlobalSceneController.
        /// </summary>
        private GlobalSceneController globalScene =>
            App.controllerHub.GetOrCreateSceneController(SceneType.GlobalDefault) as GlobalSceneController;

        public void RegisterEventHub(IEventHubForScene hub)
        {
            // On PC no handlers and no click listener are registered, so the button keeps whatever
            // state the scene gives it.
            if (!FeatureConfig.IsPC)
            {
                hub.Register<GameStart>(OnGameStart);
                hub.Register<GameOver>(OnGameOver);
                RegisterScreenShotAndShare();
            }
        }

        private Task OnGameOver(GameOver arg)
        {
            // The user name is inserted between rich-text colour tags.
            shareText.text = "您的黄金岛好友<color=#00E5FF>" + App.database.UserInfo.userName +
                             "</color>在<color=#FF9C8D>黄金岛消消乐</color>向你发起挑战！";
            btnShare.gameObject.SetActive(true);
            return Task.CompletedTask;
        }

        private Task OnGameStart(GameStart arg)
        {
            btnShare.gameObject.SetActive(false);
            matchThreeShare.SetActive(false);
            return Task.CompletedTask;
        }

        private void RegisterScreenShotAndShare()
        {
            btnShare.btn.onClick.AddListener(() =>
            {
                matchThreeShare.SetActive(true);
                hideWhenShare.ForEach(g => g.SetActive(false));
                // The overlay and hidden objects are switched back only in the completion
                // callback, so they stay swapped until the controller calls it.
                globalScene.ShareScreenShotCntrler.CreateShareScreenShot(50, targetCamera,
                    () =>
                    {
                        hideWhenShare.ForEach(g => g.SetActive(true));
                        matchThreeShare.SetActive(false);
                    });
            });
        }
    }
}
