/*
 * Per-seat player panel for mahjong. On top of the base room panel it adds a dealer flag, a
 * consecutive-dealer flag with a count, an offline flag, and named action effects. The dealer flag
 * always stays hidden while the consecutive-dealer flag's object is active, so the result of
 * ToggleDealerFlag depends on whether TogglerContinuouslyDealerFlag ran first. Action effects are
 * looked up by name in actionFXs; each can be played once through a coroutine or switched on and
 * off. PlayerOut clears the character and turns off both dealer flags and every effect.
 */
using UnityEngine;
using System.Linq;
using System.Collections;

namespace Mahjong
{
    /// <summary>
    /// 玩家信息(麻将专用)
    /// </summary>
    public class MahjongPlayerInfo : Common.RoomPlayerInfoSprite
    {
        [SerializeField]
        protected GameObject _dealerFlag;
        [SerializeField]
        protected ActionFxInfo[] actionFXs;

        [SerializeField]
        protected GameObject _offlineFlag;//离线标记
        [SerializeField]
        protected PDK15.ContinuouslyDealerFlag _continuouslyDealerFlag;
        /// <summary>
        /// Set by UpdateInfo and cleared to null by PlayerOut.
        /// </summary>
        public GameBase.TCharacterBase Character { get; protected set; }
        public void ToggleDealerFlag(bool isDealer)
        {
            // The check uses activeSelf, so the call order matters. If
            // TogglerContinuouslyDealerFlag(true, n) ran earlier, ToggleDealerFlag(true) still
            // hides the plain dealer flag.
            if (_continuouslyDealerFlag != null && _continuouslyDealerFlag.gameObject.activeSelf)
            {
                //如果有连庄组件，则一定隐藏庄家标识
                if (_dealerFlag != null)
                {
                    _dealerFlag.SetActive(false);
                }
            }
            else
            {
                //没有连庄组件，则使用庄家标识
                if (_dealerFlag != null)
                {
                    _dealerFlag.SetActive(isDealer);
                }
            }
        }
        public void TogglerContinuouslyDealerFlag(bool isDealer, int count = 0)
        {
            if (_continuouslyDealerFlag == null)
            {
                return;
            }
            // The count is only pushed when the flag is shown. Hiding it leaves the old count on
            // the component.
            _continuouslyDealerFlag.gameObject.SetActive(isDealer);
            if (isDealer)
            {
                _continuouslyDealerFlag.SetDealerCount(count);
            }
        }

        public void StopAllActionFXs()
        {
            foreach (var actionFX in actionFXs)
            {
                actionFX.fx.Stop();
            }
        }
        public ActionFx FindActionFx(string name)
        {
            if(actionFXs == null) {
                return null;
            }
            // The name match ignores case, so "Hu" finds an entry named "hu". If two entries share
            // a name, the first one in the array wins.
            var info = actionFXs.FirstOrDefault(a => a.name.Equals(name, System.StringComparison.OrdinalIgnoreCase));
            if (info == null)
                return null;

            return info.fx;
        }

        protected IEnumerator PlayActionFxOnceCo(string name, System.Action onComplete)
        {
            var fx = FindActionFx(name);
            if (fx == null)
            {
                DebugWrapper.LogErrorFormat("找不到ActionFx '{0}'，请检查{1}({2})节点下的actionFXs配置", name, gameObject.name, this.GetType());
                // When the effect is missing, the coroutine logs, waits one frame, and still calls
                // onComplete. Callers that chain on completion therefore keep going.
                yield return null;
            }
            else
            {
                // Waits for the effect's own play-once coroutine to finish before onComplete is
                // called.
                yield return fx.PlayOnceCo();
            }

            if (onComplete != null)
                onComplete();
        }
        protected void ToggleActionFx(string name, bool isOn)
        {
            var fx = FindActionFx(name);
            if (fx == null)
            {
                DebugWrapper.LogErrorFormat("找不到ActionFx '{0}'，请检查{1}({2})节点下的actionFXs配置", name, gameObject.name, this.GetType());
                return;
            }
            if (isOn)
                fx.Play();
            else
                fx.Stop();
        }
        public void PlayActionFxOnce(string name, System.Action onComplete)
        {
            // The coroutine runs on this component.
            StartCoroutine(PlayActionFxOnceCo(name, onComplete));
        }
        public void PlayActionFx(string name)
        {
            ToggleActionFx(name, true);
        }
        public void StopActionFx(string name)
        {
            ToggleActionFx(name, false);
        }

        public override void UpdateInfo(GameBase.TCharacterBase playerInfo)
        {
            base.UpdateInfo(playerInfo);
            Character = playerInfo;
        }
        public override void PlayerOut()
        {
            base.PlayerOut();
            Character = null;

            // The consecutive-dealer flag is hidden first. That way the next call takes the branch
            // that uses isDealer and hides the plain dealer flag too.
            TogglerContinuouslyDealerFlag(false);
            ToggleDealerFlag(false);
            StopAllActionFXs();
        }
        // 显示断线状态
        public void ToggleOfflineFlag(bool isOffline)
        {
            if (_offlineFlag != null)
                _offlineFlag.SetActive(isOffline);
        }
    }

    /// <summary>
    /// Serializable pair of a name and an effect, so actionFXs can be filled in the inspector and
    /// searched by FindActionFx.
    /// </summary>
    [System.Serializable]
    public class ActionFxInfo
    {
        public string name;
        public ActionFx fx;
    }
}
