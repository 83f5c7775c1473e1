/*
 * Adapts a GameBase.Http.WWW request into a yield instruction with typed result accessors. While
 * the request runs, keepWaiting holds coroutines. Afterwards Text, Data and ToObject read the
 * body, and Succeess, Message and Error judge the outcome from the request error and a status
 * parsed from the headers. The string constructor builds a response that only carries an error and
 * never waits, and Dispose releases the request once.
 */
using System.Collections;
using System.Text;
using LitJson;
using GameBase.Http;

namespace GameBase.RestHttp
{
    public class HttpResponse : UnityEngine.CustomYieldInstruction, System.IDisposable
    {
        private WWW www;

        public HttpResponse(WWW www)
        {
            this.www = www;
        }
        public HttpResponse(string error)
        {
            this.error = error;
        }
        public string Error
        {
            get
            {
                if (string.IsNullOrEmpty(error))
                {
                    // With no error of its own, falls back to Message, which reports the request
                    // error or the body of an unsuccessful reply.
                    return Message;
                }
                return error;
            }
        }
        public string Data
        {
            get
            {
                if (www != null && www.bytes != null)
                {
                    // Decodes the raw bytes with the platform default encoding, whereas Text uses
                    // the response's own decoding.
                    return Encoding.Default.GetString(www.bytes);
                }
                return "";
            }
        }
        public string Text
        {
            get
            {
                if (www != null)
                {
                    return www.text;
                }
                return "";
            }
        }

        public Hashtable ToObject()
        {
            if(Text != null && Text.Length > 0)
            {
                return JsonMapper.ToObject<Hashtable>(Text);
            }
            return null;
        }
        public T ToObject<T>()
        {
            if (Text != null && Text.Length > 0)
            {
                return JsonMapper.ToObject<T>(Text);
            }
            return default(T);
        }
        public bool Succeess
        {
            get
            {
                // Any status from 200 to 499 counts as success when the request reported no error,
                // so a 404 with a null error passes here.
                return www != null && www.error == null && (ResponseCode >= 200 && ResponseCode < 500);
            }
        }

        public string Message
        {
            get
            {
                if (www != null)
                {
                    if (www.error != null)
                    {
                        return www.error;
                    }
                    else if (!Succeess)
                    {
                        return www.text;
                    }
                }
                return "";
            }
        }

        private const string csStatus = "STATUS";
        public int ResponseCode
        {
            get
            {
                int code = 200;//默认ok.
                if (www != null && www.responseHeaders != null && www.responseHeaders.ContainsKey(csStatus))
                {
                    // Takes the second space-separated token of the STATUS header, so "HTTP/1.1
                    // 404 Not Found" yields 404. responseHeaders ignores case, so any spelling of
                    // the key matches. Without the header or a second token, the code stays 200.
                    string[] status = www.responseHeaders[csStatus].Split(' ');
                    if (status.Length > 1)
                    {
                        code = System.Convert.ToInt32(status[1]);
                    }
                }
                return code;
            }
        }

        public override bool keepWaiting
        {
            get
            {
                // Unity polls this each frame; an error-only response never waits.
                return www != null && !www.isDone;
            }
        }

        private string error;

        public void Dispose()
        {
            if(www != null)
            {
                www.Dispose();
                www = null;
            }
        }
    }
}
