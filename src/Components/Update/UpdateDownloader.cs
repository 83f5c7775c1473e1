/*
 * Wraps one job of the shared Downloader with an MD5 check. start begins the job, OnProcess feeds
 * each received block to the verifier, and OnFinish stores a result string. The result is empty
 * while running. After a completed transfer it is "Success" or "ChecksumFail", and after a failed
 * one it is the download status name. The query methods read state from this result.
 */
using UnityEngine;
using System;
using System.IO;
using Components.Network;

namespace Components.Update
{
    class UpdateDownloader
    {
        private const string strSuccess = "Success";

        private long? downloadJob = null;
        private MD5Verifier verifier;
        private string result;
        private string filePath;

        public string GetResult()
        {
            return result;
        }

        public bool IsFinished()
        {
            return !string.IsNullOrEmpty(result);
        }

        public bool IsSuccess()
        {
            return result == strSuccess;
        }

        public bool IsChecksumFail()
        {
            return result == "ChecksumFail";
        }

        public bool IsDownloading()
        {
            return downloadJob != null;
        }

        /// <summary>
        /// True only inside OnFinish, between clearing the job and setting the result.
        /// </summary>
        public bool IsVerifying()
        {
            return verifier != null && !IsFinished() && !IsDownloading();
        }

        public string GetFilePath()
        {
            return filePath;
        }

        /// <summary>
        /// Reports the remote size and the length of the partial temp file that Downloader keeps
        /// for this path and size, or 0 when there is none. The caller uses the difference as the
        /// bytes still to fetch.
        /// </summary>
        public static void getFileSize(string url, string path, Action<long, long> OnGetDownloadSize)
        {
            Downloader.GetFileSize(url, size =>
                                        {
                                            string tempPath = Downloader.Instance.TempPath(path, size);
                                            long existSize = 0;
                                            if (File.Exists(tempPath))
                                            {
                                                existSize = (new FileInfo(tempPath)).Length;
                                            }
                                            OnGetDownloadSize(size, existSize);
                                        });
        }
        /// <summary>
        /// Returns false while a job is downloading or paused, or while its checksum is being
        /// finalized. Otherwise it clears the result and starts a new job.
        /// </summary>
        public bool start(string url, string path, string checksum)
        {
            if (IsDownloading())
            {
                DownloadStatusType downLoadStatus = Downloader.Instance.GetDownloadStatus(downloadJob.Value).status;
                if (downLoadStatus == DownloadStatusType.Paused || downLoadStatus == DownloadStatusType.Downloading)
                {
                    return false;
                }
            }
            if (IsVerifying())
            {
                return false;
            }

            result = string.Empty;
            filePath = path; 
            verifier = MD5Verifier.Create(checksum); 
            downloadJob = Downloader.Instance.DownloadFile(url, path, OnFinish, OnProcess);
            return true;
        }

        /// <summary>
        /// On failure the status is read before the job id is cleared, because the lookup needs
        /// that id. On success the id is cleared first, so IsVerifying is true while the final hash
        /// is computed. With no verifier, any completed download counts as success.
        /// </summary>
        void OnFinish(bool isSuccess)
        {
            if (!isSuccess)
            {
                result = Downloader.Instance.GetDownloadStatus(downloadJob.Value).status.ToString();
                downloadJob = null;
                verifier = null;
                return;
            }

            downloadJob = null;
            if (verifier != null)
            {
                verifier.CalculateFinal(null, 0, 0);
                if (!verifier.IsEqual)
                {
                    result = "ChecksumFail";   
                }
                else
                {
                    result = strSuccess;
                }
            }
            else
            {
                result = strSuccess;
            }

            verifier = null;
        }

        void OnProcess(byte[] data, int len)
        {
            if (verifier != null)
            {
                verifier.CalculateBlock(data, 0, len);
            }
        }

        /// <summary>
        /// Needs an active job; when downloadJob is null, reading Value throws.
        /// </summary>
        public DownloadStatus GetDownLoadStatus()
        {
            return Downloader.Instance.GetDownloadStatus(downloadJob.Value);
        }
    }
}
