// Stand-in for the Unity engine: its web requests and coroutine waits. A request is made at once:
// file:// reads the file, http(s) goes out for real with a timeout of a few seconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW
    {
        private readonly string url;

        public string text { get; private set; }

        /// <summary>
        /// Null on success; the failure, or a non-success HTTP status, otherwise.
        /// </summary>
        public string error { get; private set; }

        public WWW(string url) : this(url, null)
        {
        }

        /// <summary>
        /// With a form, a POST of its fields.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                text = Fetch(url, form);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public Texture2D texture
        {
            get { return new Texture2D(url); }
        }

        internal static string Fetch(string url, WWWForm form)
        {
            Uri uri = new Uri(url);
            if (uri.IsFile)
            {
                return File.ReadAllText(uri.LocalPath);
            }
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
            {
                HttpResponseMessage response = form == null
                    ? client.GetAsync(uri).GetAwaiter().GetResult()
                    : client.PostAsync(uri, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase, null, response.StatusCode);
                }
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequest
    {
        private readonly string url;

        public DownloadHandler downloadHandler;

        public bool isNetworkError { get; private set; }

        public bool isHttpError { get; private set; }

        public string error { get; private set; }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// The same request as WWW's; the result is there when it returns, and it can be yielded on.
        /// </summary>
        public UnityWebRequest SendWebRequest()
        {
            try
            {
                string text = WWW.Fetch(url, null);
                if (downloadHandler != null)
                {
                    downloadHandler.text = text;
                }
            }
            catch (HttpRequestException e) when (e.StatusCode != null)
            {
                isHttpError = true;
                error = e.Message;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return this;
        }
    }
}
