// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (not Unity's code): a real HTTP request
// run in the background; the operation from SendWebRequest completes on the engine's next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] _data;

        public byte[] data
        {
            get { return _data; }
        }

        public string text
        {
            get { return _data == null ? null : Encoding.UTF8.GetString(_data); }
        }

        public bool isDone { get; internal set; }

        public void Dispose()
        {
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private byte[] _body;
        private volatile bool _isDone;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public int timeout { get; set; }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isDone
        {
            get { return _isDone; }
        }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST);
            request._body = formData.data;
            request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return request;
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST);
            request._body = Encoding.UTF8.GetBytes(postData ?? "");
            request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            operation.webRequest = this;
            Engine.IoStarted();
            Engine.Track(operation, Task.Run(() => Fetch()));
            return operation;
        }

        private async Task Fetch()
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (_body != null)
                    {
                        request.Content = new ByteArrayContent(_body);
                    }
                    foreach (KeyValuePair<string, string> h in _headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    using (HttpResponseMessage response = await WWW.Http.SendAsync(request).ConfigureAwait(false))
                    {
                        responseCode = (long)response.StatusCode;
                        if (downloadHandler != null)
                        {
                            downloadHandler._data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                            downloadHandler.isDone = true;
                        }
                        if (!response.IsSuccessStatusCode)
                        {
                            error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                _isDone = true;
                Engine.IoEnded();
            }
        }

        public void Dispose()
        {
        }
    }
}
