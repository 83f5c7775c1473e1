/*
 * Generic base for per-player sub-views. Init takes the first playerCount children of a root
 * transform as the players' slots and, under each, looks up the configured viewPath to collect one
 * component of type T. GetViewByIndex then returns those components by player index. When a path
 * is missing, FindInPath logs an error and that slot holds null.
 */
using Components.Attributes;
using Generic;
using UnityEngine;

namespace Components.UI.PlayerInfo.Common
{
    /// <summary>
    /// 玩家信息基类（按照函数调用方式初始化，每个Player一个获取实例的方式）
    /// </summary>
    public abstract class PlayerInfosSubView<T, M> : ModelingView<M>, Components.PlayerInfo.IPlayerInfoSubView where T : Component
    {
        [SerializeField]
        protected T[] views;

        /// <summary>
        /// 以transform中的子节点作为信息添加位置进行初始化
        /// </summary>
        /// <param name="trans">为增加信息的transform根结点</param>
        public virtual void Init(Transform trans, int playerCount)
        {
            views = new T[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                // Child i is taken as player i, so the root needs at least playerCount children or
                // GetChild throws.
                views[i] = FindInPath(trans.GetChild(i), viewPath);
            }
        }

        /// <summary>
        /// 用于获取实际对象的Component
        /// </summary>
        protected T FindInPath(Transform trans, string path)
        {
            // Find treats path as a slash-separated path relative to trans.
            Transform viewTrans = trans.Find(path);
            if (viewTrans == null)
            {
                DebugWrapper.LogError("Find in path error! Transform: " + trans.name + ", path: " + path);
                return default;
            }
            return viewTrans.GetComponent<T>();
        }

        /// <summary>
        /// 根据index获取一个view对象
        /// </summary>
        public T GetViewByIndex(int index)
        {
            return views.SafeGet<T>(index);
        }

        [SerializeField] private string viewPath = string.Empty;
    }
}
