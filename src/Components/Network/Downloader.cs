/*
 * Holds the download status snapshot type, a lazily created shared HttpDownloader, a HEAD request
 * that reports a file's size and a helper that formats byte counts.
 */
using System;
using BestHTTP;
using BestHTTP.Cookies;
using Components.Network.Http;
using GameManagerRepo;
using UI.TaskCenter.Custom;
using UnityEngine;
using UnityEngine.Networking;

namespace Components.Network
{
    public struct DownloadStatus
    {
        public DownloadStatusType status;
        public long sizeNow;
        public long sizeAll;

        /// <summary>
        /// Only Success and Fail count as finished; pending or downloading do not.
        /// </summary>
        public bool isFinished
        {
            get { return status == DownloadStatusType.Success || status == DownloadStatusType.Fail; }
        }
    }

    public class Downloader
    {
        static IDownloader instance;
        public static IDownloader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HttpDownloader();
                }
                return instance;
            }
        }

        public static void GetFileSize(string url, Action<long> onResult)
        {
            // HEAD with cache disabled; a missing response or Content-Length header yields 0,
            // which callers treat as unknown size.
            var req = new HTTPRequest(new Uri(url), HTTPMethods.Head, (request, response) =>
            {
                string len = response == null ? null : response.GetFirstHeaderValue("content-length");
                long size = string.IsNullOrEmpty(len) ? 0 : long.Parse(len);
                onResult.Invoke(size);
            })
            {
                DisableCache = true
            };
            req.Send();
        }
        
        public static string FriendlySize(double size)
        {
            string[] units = {"B", "KB", "MB", "GB", "TB", "PB"};
            int divNum = 1024;
            int index = 0;
            // Divides by 1024 per step, e.g. 1536 becomes 1.5 with index 1, printed as "1.5KB";
            // 500 stays "500.0B".
            while (index < units.Length && size >= divNum)
            {
                size /= divNum;
                index += 1;
            }
            return size.ToString("0.0") + units[index];
        }
    }
}
