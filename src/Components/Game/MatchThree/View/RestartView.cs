/*
 * Publishes ClickRestartEvent when the restart button is clicked. Each BlockDragEventConfig
 * received from the scene hub switches the button's interactable state to match its CanDrag flag.
 */
using Components.EventHubSystem;
using Components.Game.MatchThree.View.UserInput;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Game.MatchThree.View
{
    /// <summary>
    /// 重新开始按钮显示
    /// </summary>
    public class RestartView : MonoBehaviour , IEventListenerInScene
    {
        [SerializeField] Button ButtonRestart;

        IEventHubForScene _hubForScene;
        
        void Awake()
        {
            ButtonRestart.onClick.AddListener(OnClickRestart);
        }

        public void RegisterEventHub(IEventHubForScene hub)
        {
            _hubForScene = hub;
            hub.Register<BlockDragEventConfig>(config => { Receive(config); return System.Threading.Tasks.Task.CompletedTask; });
        }

        void Receive(BlockDragEventConfig dragEventConfig)
        {
            // Restart can only be clicked while blocks can be dragged.
            ButtonRestart.interactable = dragEventConfig.CanDrag;
        }

        void OnClickRestart()
        {
            _hubForScene.Publish(new ClickRestartEvent());
        }
    }
}
