/*
 * On enable, sets the HTTP proxy delegate and initialises the report tool, then loads the
 * application entry scene only if the time zone check passes; a failed check stops before any
 * scene load.
 */
using UnityEngine;
using GameBase;
using Nornerio.Bamboo;
using Common;
using Components;
using Components.Network;
using Components.EnvironmentCheck;

namespace Common
{
    /// <summary>
    /// 主场景
    /// </summary>
    public class MainScene : MonoBehaviour
    {
        void OnEnable()
        {
            if (!PrepareEnvironment())
                return;
            SceneLoader.Instance.Load(SceneType.ApplicationEntryScenes, false);
        }

        bool PrepareEnvironment()
        {
            // 初始化提前设置的库
            Nornerio.Bamboo.Network.HttpProxy.CommDelegate = BestHttpProxy.RequestDelegate;
            // App上报工具
            Components.UniReport.UniReport.Instance.Init();

            // 先检查是否有时区错误的问题，有问题则不再继续
            if(!TimeZoneCheck.CheckTimeZoneProblem())
            {
                return false;
            }

            return true;
        }
    }
}
