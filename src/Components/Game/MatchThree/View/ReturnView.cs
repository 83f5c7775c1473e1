/*
 * Publishes ClickReturnEvent on the scene hub when the return button is clicked. RegisterEventHub
 * only stores the hub and subscribes to nothing.
 */
using Components.EventHubSystem;
using Components.Game.MatchThree.View.UserInput;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Game.MatchThree.View
{
    public class ReturnView : MonoBehaviour,IEventListenerInScene
    {
        [SerializeField] Button ButtonReturn;
        
        IEventHubForScene _hubForScene;
        
        void Awake()
        {
            ButtonReturn.onClick.AddListener(OnClickReturn);
        }

        public void RegisterEventHub(IEventHubForScene hub)
        {
            _hubForScene = hub;
        }

        void OnClickReturn()
        {
            _hubForScene.Publish(new ClickReturnEvent());
        }
    }
}
