/*
 * Uploads a local file to an FTP URL synchronously with STOR in binary, passive mode, and reports
 * through the callback whether the server's final status was 221; every exception is logged and
 * reported as false.
 */
using System;
using BestHTTP.Extensions;
using System.IO;
using System.Net.New;
using GameBase.Http;

namespace Components.Network
{
    public class FTP
    {
        public static void UploadFile(string url, string path, System.Net.ICredentials credentials, Action<bool> callback)
        {
            try
            {
                var request = new FtpWebRequest(new Uri(url))
                {
                    Credentials = credentials,
                    UseBinary = true,
                    UsePassive = true,
                    ControlEncoding = System.Text.Encoding.UTF8,
                    Method = "STOR",
                };
                using (Stream requestStream = request.GetRequestStream())
                {
                    // The whole file is read into memory and written in one call.
                    byte[] buffer = File.ReadAllBytes(path);
                    requestStream.Write(buffer, 0, buffer.Length);
                }
                
                using (var resp = request.GetResponse())
                {
                    if (resp is FtpWebResponse response)
                    {
                        // The status is read after Close, and only code 221 counts as success.
                        response.Close();
                        //  221 ServiceClosingControlConnection: Service closing control connection.
                        callback.Invoke((int) response.StatusCode == 221);
                    }
                    else
                    {
                        callback.Invoke(false);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugWrapper.LogErrorFormat("FTP.UploadFile Failed:{0}\n{1}", ex.Message, ex.StackTrace);
                callback.Invoke(false);
            }
        }
    }
}
