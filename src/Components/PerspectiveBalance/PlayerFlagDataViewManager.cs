/*
 * Routes each PlayerFlagData to the view configured for its flag after hiding all views, so only
 * flags present in the list end up visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;

namespace Components.PerspectiveBalance
{
    public class PlayerFlagDataViewManager : MonoBehaviour
    {
        [SerializeField]
        private List<PlayerFlagDataView> flagViews;
        private Dictionary<PlayerFlag, PlayerFlagDataView> flagViewDict;

        public void Show(List<PlayerFlagData> flagDatas)
        {
            flagViews.ForEach(x => x.Hide());
            
            // The lookup is built once from flagViews on the first call; when two views share a
            // flag, the later one wins.
            if(flagViewDict == null)
            {
                flagViewDict = new Dictionary<PlayerFlag, PlayerFlagDataView>();
                flagViews.ForEach(flagView =>
                {
                    flagViewDict[flagView.flag] = flagView;
                });
            }

            if (flagDatas != null)
            {
                foreach (var flagData in flagDatas)
                {
                    // Data with no configured view logs a configuration error and is skipped; a
                    // null list leaves every view hidden.
                    if(!flagViewDict.Keys.Contains(flagData.flag))
                    {
                        DebugWrapper.LogErrorFormat("配置错误：没有找到类型为 {0} 的配置项, 请将对应的View加到配置项中。", flagData.flag);
                        continue;
                    }
                    flagViewDict[flagData.flag].Show(flagData);
                }
            }
        }
    }
}
