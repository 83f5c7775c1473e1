/*
 * Two ICleaner components: one clears the scene's GlobalCountdownManager when one exists, and the
 * other destroys every child of its own transform.
 */
using Components.CountDown;
using UnityEngine;

namespace Components.SceneSwitch.Runnables
{
    public class ClearCountdown : MonoBehaviour, ICleaner
    {
        public void Clean()
        {
            if (SingletonSceneMonoBehaviour<GlobalCountdownManager>.HasInstance)
                SingletonSceneMonoBehaviour<GlobalCountdownManager>.CurrentInstance.Clear();
        }
    }
    
    public class DestroyChildren : MonoBehaviour, ICleaner
    {
        public void Clean()
        {
            this.transform.DestroyChildren();
        }
    }
}
