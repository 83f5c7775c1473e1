/*
 * Abstract base for intro dramas. It holds the controller that GameIntroCam swaps into its
 * Animator and caches player infos pushed by GameIntroView. Its Play runs the drama, calls
 * afterPlay and returns the seconds it needs.
 */
using Components.PlayerInfo;
using UnityEngine;

namespace Components.Cinematics
{
    public abstract class GameIntroDrama : MonoBehaviour
    {
        [SerializeField] protected RuntimeAnimatorController _introCamAnim;
        protected PlayerInfoViewModel[] _infos;

        public RuntimeAnimatorController IntroCamAnim
        {
            get { return _introCamAnim; }
        }

        /// <summary>
        /// 当玩家信息更新时调用，用于隔离数据依赖
        /// </summary>
        public virtual void UpdatePlayerInfos(PlayerInfoViewModel[] infos)
        {
            _infos = infos;
        }

        public abstract float Play(System.Action afterPlay);
    }
}
