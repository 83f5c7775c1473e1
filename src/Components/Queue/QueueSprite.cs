/*
 * Manages one queueing popup shared through a static instance. CreateInstance spawns it or reuses
 * the live one. ClearInstance hides its view, plays its animation and destroys it after
 * m_DelayDestroyTime. The cancel button reports the cancel to analytics and fires CancelEvents,
 * whose listeners are replaced both on reuse and on each model update.
 */
using Cheers;
using Common;
using Common.ConcurrentUtils;
using Components.UtilityComponent;
using Components.Avatar;
using FlagClient.InfoCenter;
using UnityEngine;
using UnityEngine.Events;
using Components.UIAnimation;
using System.Collections;
using UnityEngine.UI;
using Components.UI;

namespace Components.Queue
{
    public class QueueSprite : ModelingViewInTime<QueueModel>
    {
        private const string csResFileName = "QueueSpriteMobile";
        [SerializeField]
        private GameObject m_ViewObj;
        [SerializeField]
        private UIAnimationPlaylist m_Animation;

        [SerializeField]
        private float m_DelayDestroyTime = 0.51f;
        private static QueueSprite g_Instance;
        /// <summary>
        /// Kept so that a CreateInstance during the fade-out can stop the pending destroy.
        /// </summary>
        private IEnumerator m_DelayDestroyCor;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only the current instance clears the static reference, so destroying an older copy
            // leaves the reference alone.
            if (g_Instance == this) g_Instance = null;
        }

        public void OnButtonCancelClicked()
        {
            GAImportRoom.CancelQueueing();
            CancelEvents.Invoke();
        }

        public static bool InstanceExist { get { return g_Instance != null; } }

        public static void CreateInstance(UnityAction action)
        {
            if (g_Instance == null)
            {
                g_Instance = GameBase.PopupConfig.Instance.InstantiatePopup<QueueSprite>();
                if (action != null)
                    g_Instance.CancelEvents.AddListener(action);
            }
            else
            {
                // Reusing an instance that is being cleared cancels its destroy and shows its view
                // again.
                if (g_Instance.m_DelayDestroyCor != null)
                {
                    g_Instance.StopCoroutine(g_Instance.m_DelayDestroyCor);
                    g_Instance.m_DelayDestroyCor = null;
                    g_Instance.m_ViewObj.SetActive(true);
                }
                // Only the latest action stays registered.
                g_Instance.CancelEvents.RemoveAllListeners();
                if (action != null)
                    g_Instance.CancelEvents.AddListener(action);
            }
        }

        public static void ClearInstance()
        {
            if (g_Instance != null)
            {
                g_Instance.m_ViewObj.SetActive(false);
                g_Instance.m_Animation.Play();
                g_Instance.m_DelayDestroyCor = g_Instance.DelayDestroy();
                g_Instance.StartCoroutine(g_Instance.m_DelayDestroyCor);
            }
        }

        private IEnumerator DelayDestroy()
        {
            yield return new WaitForSeconds(m_DelayDestroyTime);
            // Checked again because the instance may have been destroyed during the wait.
            if (g_Instance != null)
            {
                Destroy(g_Instance.gameObject);
                g_Instance.m_DelayDestroyCor = null;
                g_Instance = null;
                // Unloads assets no longer referenced after the destroy.
                Resources.UnloadUnusedAssets();
            }
        }

        public Button.ButtonClickedEvent CancelEvents = new Button.ButtonClickedEvent();

        /// <summary>
        /// Replaces every cancel listener, including one added by CreateInstance, with the model's
        /// onCancel; timeTaken is left unchanged.
        /// </summary>
        protected override void UpdateModel(QueueModel model, ref float timeTaken)
        {
            gameObject.SetActive(model.isQueue);
            CancelEvents.RemoveAllListeners();
            CancelEvents.AddListener(() =>
            {
                // onCancel may be null, which is the constructor default.
                if (model.onCancel != null)
                    model.onCancel();
            });
        }
    }
}
