/*
 * Uploads queued user feedback as Unity Cloud user reports, one at a time, with retries.
 * AddFeadback enqueues an item and starts ReportNext only if no upload is in flight. ReportNext
 * peeks at the head of the queue, loads its .png files as client screenshots, then builds the
 * report from the title, device dimensions, contact fields and .txt attachments and sends it.
 * ReportCallback receives the result. It removes the head only on success or after the retries run
 * out, and then moves on to the next item. All state is static and shared, so SetCallBack should
 * be called before the first feedback is added.
 */
using System;
using System.Collections.Generic;
using Nornerio.Bamboo.UniReport;
using Unity.Cloud.UserReporting;
using Unity.Cloud.UserReporting.Plugin;

namespace CloudDiagnostics.UserReport
{
    using UserReport = Unity.Cloud.UserReporting.UserReport;

    public class UnityUserReportBase
    {
        private static Queue<UserFeadback> _feadbacks = new Queue<UserFeadback>();
        private static System.Action<float, float> _uploadingProgress;
        private static System.Action<bool> _uploadingFinish;
        /// <summary>
        /// True from the start of ReportNext until ReportCallback runs; it keeps a second
        /// AddFeadback from starting a parallel upload.
        /// </summary>
        private static bool _isReporting;
        /// <summary>
        /// Counts failed attempts for the current head item only, and resets whenever an item
        /// leaves the queue.
        /// </summary>
        private static int _retryTimes = 0;
        private const string _platform = "Platform";
        private const string _version = "Version";

        #region PublicMethod
        
        /// <summary>
        /// 设置回调
        /// </summary>
        /// <param name="progressCallback">上传进度</param>
        /// <param name="finishCallback">上传成功或失败回调</param>
        public static void SetCallBack(System.Action<float,float> progressCallback,System.Action<bool> finishCallback)
        {
            _uploadingProgress = progressCallback;
            _uploadingFinish = finishCallback;
        }
        
        /// <summary>
        /// 上传反馈
        /// </summary>
        /// <param name="feadback">反馈内容</param>
        public static void AddFeadback(UserFeadback feadback)
        {
            _feadbacks.Enqueue(feadback);
            // If an upload is already running, the new item waits; ReportCallback will reach it
            // through ReportNext.
            if(!_isReporting)
                ReportNext();
        }
        
        #endregion
        
        private static void ReportCallback(bool succ)
        {
            _isReporting = false;
            if (succ)
            {
                _retryTimes = 0;
                // The item was only peeked at in ReportNext, so it is removed here once its upload
                // has finished.
                _feadbacks.Dequeue();
                _uploadingFinish.Invoke(true);
            }
            else
            {
                // An item gets four attempts in all: failures with the count at 0, 1 and 2 keep it
                // at the head; a fourth failure, with the count at 3, drops it and reports false.
                if (_retryTimes < 3)
                    _retryTimes++;
                else
                {
                    _retryTimes = 0;
                    _feadbacks.Dequeue();
                    _uploadingFinish.Invoke(false);
                }
            }
            // Runs on success and on failure, so a retry resends the same head item.
            ReportNext();
        }
        
        private static void ReportNext()
        {
            if (_feadbacks.Count == 0)
                return;
            _isReporting = true;
            
            // Peek, not Dequeue, so the item stays queued while it is being retried.
            var feadback = _feadbacks.Peek();
            SetClientScreenShot(feadback);
            UnityUserReporting.CurrentClient.CreateUserReport(ur =>
            {
                ur.Summary = feadback.title;
                
                SetDimensions(ur);
                SetFields(ur, feadback);
                SetFiles(ur, feadback);
                
                SendUserReport(ur,_uploadingProgress, (succ,repo) => ReportCallback(succ));
            });
        }

        private static void SetClientScreenShot(UserFeadback feadback)
        {
            // Screenshots are held on the shared client, so the previous item's images are cleared
            // before this item's .png files are added.
            UnityUserReporting.CurrentClient.ClearScreenshots();
            TypeUtility.ForEach(feadback.files, file =>
            {
                if (file.fileName.EndsWith(".png"))
                {
                    UnityUserReporting.CurrentClient.AddScreenShot(new UserReportScreenshot()
                    {
                        DataBase64 = Convert.ToBase64String(file.contentBytes, 0, file.byteLenth)
                    });
                }
            });
        }
        
        private static void SetDimensions(UserReport ur)
        {
            string platform = "Unknown";
            string version = "0.0";
            foreach (var namedValue in ur.DeviceMetadata)
            {
                if (namedValue.Name == _platform)
                    platform = namedValue.Value;
                if(namedValue.Name == _version)
                    version = namedValue.Value;
            }
            // Folds both values into one dimension named "Platform.Version". For example, metadata
            // Platform "IPhonePlayer" and Version "1.2" give the value "IPhonePlayer.1.2"; if
            // neither entry exists, the value is "Unknown.0.0".
            ur.Dimensions.Add(new UserReportNamedValue(_platform + "." + _version,platform + "." + version));
        }

        private static void SetFields(UserReport ur, UserFeadback feadback)
        {
            ur.Fields.Add(new UserReportNamedValue()
            {
                Name = "contacts",
                Value = feadback.contacts
            });
            ur.Fields.Add(new UserReportNamedValue()
            {
                Name = "description",
                Value = feadback.description
            });
        }
        
        private static void SetFiles(UserReport ur, UserFeadback feadback)
        {
            // Only .txt files become attachments; .png files were already taken as screenshots,
            // and files with any other extension are skipped.
            TypeUtility.ForEach(feadback.files, file =>
            {
                if (file.fileName.EndsWith(".txt"))
                {
                    AddAttachments(ur,file,"text/plain");
                }
            });
        }


        private static void AddAttachments(UserReport ur,ReportFileInfo fileInfo,string contentType)
        {
            // Encodes only the first byteLenth bytes of contentBytes, so the buffer may be larger
            // than the file.
            ur.Attachments.Add(new UserReportAttachment
                {
                    FileName = fileInfo.fileName,
                    Name = fileInfo.fileName,
                    ContentType = contentType,
                    DataBase64 = Convert.ToBase64String(fileInfo.contentBytes, 0, fileInfo.byteLenth)
                });
        }
        
        // 上报
        private static void SendUserReport(UserReport ur, System.Action<float, float> progressCallback, System.Action<bool, UserReport> callback)
        {
            UnityUserReporting.CurrentClient.SendUserReport(ur, progressCallback, callback);
        }
    }
}
