/*
 * Downloads a URL to a file in resumable pieces: DownloadFile hands out an id and asks for the
 * size with a HEAD request, then DownloadInStreamMode appends to a temp file named after path and
 * size, sending a Range header to continue from bytes already present, and moves the temp file to
 * path on success. Progress for each id lives in the tasks dictionary, which GetDownloadStatus
 * reads; an id has no entry until its streaming request has been sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BestHTTP;

namespace Components.Network.Http
{
    public class HttpDownloader : IDownloader
    {
        public class StatusData
        {
            public HTTPRequest request;
            public long sizeAll = 0;
            public long sizeNow = 0;

            /// <summary>
            /// Derived from the live request state each time it is read.
            /// </summary>
            public DownloadStatusType status
            {
                get
                {
                    if (request == null) return DownloadStatusType.Null;
                    switch (request.State)
                    {
                        case HTTPRequestStates.Initial:
                        case HTTPRequestStates.Queued:
                            return DownloadStatusType.Pending;
                        case HTTPRequestStates.Processing:
                            return DownloadStatusType.Downloading;
                        case HTTPRequestStates.Finished:
                            // Finished counts as Success only with a success response; other
                            // finished requests and every other state, such as Aborted or Error,
                            // are Fail.
                            return request.Response != null && request.Response.IsSuccess ? DownloadStatusType.Success : DownloadStatusType.Fail;
                        default:
                            return DownloadStatusType.Fail;
                    }
                }
            }

            public StatusData(HTTPRequest req, long sizeAll, long sizeNow = 0)
            {
                this.request = req;
                this.sizeAll = sizeAll;
                this.sizeNow = sizeNow;
            }

            public DownloadStatus ToDownloadStatus()
            {
                return new DownloadStatus()
                {
                    status = status,
                    sizeAll = sizeAll,
                    sizeNow = sizeNow,
                };
            }
        }

        /// <summary>
        /// Incremented before use, so ids start at 1 and are not reused within this downloader.
        /// </summary>
        long _taskId;
        Dictionary<long, StatusData> tasks = new Dictionary<long, StatusData>();

        /// <summary>
        /// 102400 bytes per streamed fragment.
        /// </summary>
        int fragmentSize = 1024 * 100;

        /// <summary>
        /// Returns the id at once; the download starts only after the size callback arrives.
        /// </summary>
        public long DownloadFile(string url, string path, Action<bool> onFinish, Action<byte[], int> onProcess = null)
        {
            long id = CreateTaskId();

            Downloader.GetFileSize(url, (len) =>
            {
                DownloadInStreamMode(id, url, path, onFinish, len, onProcess);
            });

            return id;
        }

        public DownloadStatus GetDownloadStatus(long taskId)
        {
            StatusData data = null;
            if (tasks.TryGetValue(taskId, out data))
            {
                return data.ToDownloadStatus();
            }
            // An unknown id, or one still waiting on its HEAD request, gives a default status with
            // zero sizes.
            return new DownloadStatus();
        }

        /// <summary>
        /// Same name format that DownloadInStreamMode uses for its temp file.
        /// </summary>
        public string TempPath(string path, long size)
        {
            return $"{path}.{size}";
        }

        long CreateTaskId()
        {
            ++_taskId;
            return _taskId;
        }

        public void DownloadInStreamMode(long taskId, String url, string path, Action<bool> onFinish, long len, Action<byte[],int> onProcess)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // With the expected size in the name, e.g. "data.bin.2048", a change in server size
            // starts a fresh temp file instead of resuming a mismatched one.
            string tempName = $"{path}.{len}";

            FileStream stream = new FileStream(tempName, FileMode.OpenOrCreate);
            int fileLen = (int)stream.Length;
            // Bytes already on disk are replayed to onProcess in 16 KiB reads, so a progress
            // consumer sees the whole file from its start; this also leaves the stream at its end.
            if (fileLen > 0 && (object)onProcess != null)
            {
                byte[] bytes = new byte[1024 * 16];
                int size = 0;
                while ((size = stream.Read(bytes, 0, bytes.Length)) > 0)
                {
                    onProcess.Invoke(bytes, size);
                }
            }

            // A complete temp file is moved into place without any request; a size of 0 (no
            // Content-Length) is unknown, so it is always fetched.
            if (fileLen == len && len > 0)
            {
                // This path adds no tasks entry, so GetDownloadStatus for this id stays at its
                // default.
                stream.Close();

                File.Move(tempName, path);
                if ((object)onFinish != null)
                {
                    onFinish.Invoke(true);
                }
                return;
            }
            else if (fileLen > len)
            {
                // A temp file longer than expected is emptied and the download restarts from zero.
                DebugWrapper.LogError("temp file's size overflow");
                stream.SetLength(0);
                fileLen = 0;
            }

            BinaryWriter writer = new BinaryWriter(stream);
            writer.Seek(fileLen, SeekOrigin.Begin);

            // Called repeatedly while streaming; each call writes the fragments received so far.
            HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) =>
            {
                bool read = false;
                bool finishSuccess = false;
                bool finish = false;
                switch (req.State)
                {
                    case HTTPRequestStates.Processing:
                        read = true;
                        break;
                    case HTTPRequestStates.Finished:
                        if (resp.IsSuccess)
                        {
                            read = true;
                            // Only the last callback of a finished request, with streaming done,
                            // marks success and ends the task.
                            if (resp.IsStreamingFinished)
                            {
                                finishSuccess = true;
                                finish = true;
                            }
                        }
                        else
                        {
                            finish = true;
                        }
                        break;
                    default:
                        finish = true;
                        break;
                }

                if (read)
                {
                    List<byte[]> fragments = resp.GetStreamedFragments();
                    for (int i = 0; i < fragments.Count; i++)
                    {
                        var bytes = fragments[i];
                        writer.Write(bytes);
                        // Progress goes into the entry added after Send, which starts from the
                        // resumed length.
                        tasks[taskId].sizeNow += bytes.Length;

                        if ((object)onProcess != null)
                        {
                            onProcess.Invoke(bytes, bytes.Length);
                        }
                    }
                }

                if (finish)
                {
                    writer.Flush();
                    writer.Close();
                    if (finishSuccess)
                    {
                        // On failure the temp file is kept, so a later call with the same size
                        // resumes from its length.
                        File.Move(tempName, path);
                    }
                    if ((object)onFinish != null)
                    {
                        onFinish.Invoke(finishSuccess);
                    }
                }
            });
            if (fileLen > 0)
            {
                // Asks the server only for bytes from fileLen onward.
                request.SetRangeHeader(fileLen);
            }
            request.DisableCache = true;
            request.UseStreaming = true;
            request.StreamFragmentSize = fragmentSize;
            request.Send();

            tasks.Add(taskId, new StatusData(request, len, fileLen));
        }
    }
}
