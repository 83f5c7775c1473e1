/*
 * Keeps a growing pool of UI components in step with a required count. The first count entries are
 * activated and handed to the updater with their index, and missing ones are made by the optional
 * creator. The rest are deactivated but kept for reuse.
 */
using System.Collections.Generic;
using Cheers;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// 说明：用于更新带表格一类的UI组件
    /// </summary>
    public class ListView<T> where T : Component
    {
        /// <summary>
        /// 更新视图
        /// </summary>
        /// <param name="updater">视图更新器</param>
        /// <param name="count">视图更新的数量</param>
        /// <param name="creator">视图创建器</param>
        public void Update(System.Action<T, int> updater, int count = -1, System.Func<T> creator = null)
        {
            // A negative count means every pooled item is refreshed and none is hidden.
            count = count < 0 ? list.Count : count;
            for (int i = 0; i < count; ++i)
            {
                if (i >= list.Count)
                {
                    if (creator == null) break;
                    list.Add(creator());
                }

                list[i].gameObject.SetActive(true);
                updater(list[i], i);
            }

            // Starts at count, so when the creator is null and the loop stopped early, this loop
            // does not run.
            for (int i = count; i < list.Count; ++i)
            {
                list[i].gameObject.SetActive(false);
            }
        }

        public List<T> list = new List<T>();
    }
}
