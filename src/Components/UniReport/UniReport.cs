/*
 * Provides the single report manager and registers its channels. Init sets up the GameAnalytics,
 * CloudWatch and Unity reporters, each in its own try block, so one failing channel does not stop
 * the others from registering. Failures are collected, then written either to the text log or
 * through the working channels.
 */
using System;
using System.Collections.Generic;
using Components.UniReport.Reporter;
using UnityEngine;

namespace Components.UniReport
{
    /// <summary>
    /// 各种分析、上报的管理。
    /// </summary>
    public class UniReport : Nornerio.Bamboo.UniReport.UniReport
    {
        /// <summary>
        /// Created on first access to Instance; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static UniReport _instance;

        private UniReport()
        {

        }

        public static UniReport Instance
        {
            get { return _instance ?? (_instance = new UniReport()); }
        }

        /// <summary>
        /// 用到的上报通道，需要添加至此。
        /// 注意：其他的第三方SDK初始化，请在SDK应用的文件中进行。
        /// </summary>
        public void Init()
        {
            // Holds one wrapped exception for each channel that failed to initialize.
            var exceptions = new List<Exception>(4);

            // GameAnalytics初始化
            try
            {
                var ga = new ReporterGA();
                ga.Init();
                Register(ga);
            }
            catch (Exception e)
            {
                exceptions.Add(new Exception("上报渠道GA初始化失败！", e));
            }

            // CloudWatch初始化
            try
            {
                var cw = new ReporterCloudWatch();
                cw.Init();
                Register(cw);
            }
            catch (Exception e)
            {
                exceptions.Add(new Exception("上报渠道CloudWatch初始化失败！", e));
            }

            // unity初始化
            try
            {
                var unity = new ReporterUnity();
                unity.Init();
                Register(unity);
            }
            catch (Exception e)
            {
                exceptions.Add(new Exception("上报渠道Unity初始化失败！", e));
            }

            // 如果全部都失败了。用Log打到控制台显示
            if (exceptions.Count == 3)
            {
                foreach (var exception in exceptions)
                {
                    GameBase.TextLog.writeLine(GameBase.TLogType.ltException, exception.ToString());
                }

                return;
            }

            // 有成功的，部分失败的，只要通过上报的功能打印，就可以了
            foreach (var exception in exceptions)
            {
                // Failures are logged only after all channels are registered, so the working
                // channels can carry them.
                this.Log(exception.ToString(), Nornerio.Bamboo.UniReport.Severity.Error);
            }
        }
    }
}
