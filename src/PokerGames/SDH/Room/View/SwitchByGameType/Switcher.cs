using System.Linq;
using System.Reflection;
using Common;
using UnityEngine;

namespace PokerGames.SDH.Room.View.SwitchByGameType
{
    [RequireComponent(typeof(SwitchByGameTypeView))]
    [RequireComponent(typeof(SwitcherConfig))]
    public abstract class Switcher<T> : MonoBehaviour, ISwitcher
        where T : Object
    {
        protected abstract void Apply(T obj);

        /// <summary>
        /// 所有参与配置的obj受到影响，共计3种情况：
        /// 1、obj对应itemGameType != gameType 且 UnApplyForMismatchItems==false => do nothing
        /// 2、obj对应itemGameType != gameType 且 UnApplyForMismatchItems==true => 调用UnApply
        /// 3、obj对应itemGameType == gameType => 调用Apply
        /// 此外，如果switcher没有拉取到设定的类型或是没有一个item匹配这个gameType的时候，执行
        /// </summary>
        /// <param name="gameType"></param>
        public void Switch(GameType gameType)
        {
            var switcher = GetComponent<SwitcherConfig>();
            // Entries that are null or have no Object are skipped entirely. They neither apply nor
            // unapply.
            var validConfigs = switcher.Config.Where(c => c != null && c.Object != null);
            // The aggregate visits every entry without stopping early, so several entries with the
            // same GameType are all applied. "changed" becomes true if anything was applied.
            bool changed = validConfigs.Aggregate(false, (fired, c) =>
            {
                if (c.GameType == gameType)
                {
                    Apply(GetTFromObject(c.Object));
                    fired = true;
                }
                else if (switcher.UnApplyForMismatchItems)
                {
                    UnApply(GetTFromObject(c.Object));
                }

                return fired;
            });
            // The default applies only when no entry matched; unapplied mismatched entries do not
            // count.
            if (!changed
                && switcher.ApplyDefaultIfNoFire)
            {
                Apply(GetTFromObject(switcher.defaultApplyObject));
            }
        }

        /// <summary>
        /// For component types, a GameObject reference is resolved via GetComponent&lt;T&gt;.
        /// Otherwise a plain cast is used, and it gives null on a type mismatch.
        /// </summary>
        private T GetTFromObject(Object obj)
        {
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                if (obj is GameObject gameObj)
                {
                    return gameObj.GetComponent<T>();
                }
            }
            return obj as T;
        }

        protected virtual void UnApply(T obj)
        {
        }
    }

    public class SwitcherConfig : MonoBehaviour
    {
        [SerializeField]
        public Item[] Config;
        public bool UnApplyForMismatchItems;
        public bool ApplyDefaultIfNoFire;
        [Components.Attributes.AllowNone]
        public Object defaultApplyObject;

        [System.Serializable]
        public class Item
        {
            public GameType GameType;
            public Object Object;
        }
    }
}
