// Stand-in for the FTP client library that the part files import as System.Net.New (FtpWebRequest with a public
// constructor, FtpWebResponse): hands on to .NET's System.Net.FtpWebRequest. Only this machine is reached: a Uri
// that is not a loopback address fails with a WebException and nothing is sent.
using System.IO;
using System.Text;

#pragma warning disable SYSLIB0014

namespace System.Net.New
{
    public class FtpWebRequest
    {
        System.Net.FtpWebRequest _inner;

        public FtpWebRequest(Uri requestUri)
        {
            RequestUri = requestUri;
        }

        public Uri RequestUri { get; }
        public ICredentials Credentials { get; set; }
        public bool UseBinary { get; set; } = true;
        public bool UsePassive { get; set; } = true;
        public Encoding ControlEncoding { get; set; } = Encoding.UTF8;
        public string Method { get; set; } = WebRequestMethods.Ftp.DownloadFile;

        System.Net.FtpWebRequest Inner
        {
            get
            {
                if (_inner == null)
                {
                    if (!RequestUri.IsLoopback)
                    {
                        throw new WebException($"{RequestUri.Host} is not this machine: the FTP stand-in reaches only loopback addresses");
                    }
                    _inner = (System.Net.FtpWebRequest)WebRequest.Create(RequestUri);
                    _inner.Credentials = Credentials;
                    _inner.UseBinary = UseBinary;
                    _inner.UsePassive = UsePassive;
                    _inner.Method = Method;
                }
                return _inner;
            }
        }

        public Stream GetRequestStream() => Inner.GetRequestStream();

        public WebResponse GetResponse() => new FtpWebResponse((System.Net.FtpWebResponse)Inner.GetResponse());
    }

    public class FtpWebResponse : WebResponse
    {
        readonly System.Net.FtpWebResponse _inner;

        internal FtpWebResponse(System.Net.FtpWebResponse inner)
        {
            _inner = inner;
        }

        public FtpStatusCode StatusCode => _inner.StatusCode;
        public string StatusDescription => _inner.StatusDescription;

        public override Stream GetResponseStream() => _inner.GetResponseStream();

        public override void Close() => _inner.Close();
    }
}
