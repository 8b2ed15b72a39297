// Stand-in for Unity's WWW and WWWForm (Unity is not here): a real HTTP GET, or a form POST,
// through HttpClient; a plain file path or file:// URL is read from disk. error is empty on
// success, else the message (a non-2xx answer gives its status).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW : IPending {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        long received;
        long length = -1;
        byte[] data;
        string message = string.Empty;

        public WWW(string url) : this(url, null) {
        }

        public WWW(string url, WWWForm form) {
            task = Task.Run(() => Fetch(url, form));
        }

        async Task Fetch(string url, WWWForm form) {
            try {
                if (!url.StartsWith("http://") && !url.StartsWith("https://")) {
                    data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
                    return;
                }
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead)) {
                    if (!response.IsSuccessStatusCode) {
                        message = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    length = response.Content.Headers.ContentLength ?? -1;
                    var body = new MemoryStream();
                    using (Stream s = await response.Content.ReadAsStreamAsync()) {
                        byte[] buffer = new byte[8192];
                        int n;
                        while ((n = await s.ReadAsync(buffer, 0, buffer.Length)) > 0) {
                            body.Write(buffer, 0, n);
                            received += n;
                        }
                    }
                    data = body.ToArray();
                }
            } catch (Exception e) {
                message = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public bool isDone {
            get { return task.IsCompleted; }
        }

        public float progress {
            get { return isDone ? 1 : (length > 0 ? (float)received / length : 0); }
        }

        public string error {
            get { return isDone ? message : string.Empty; }
        }

        /// <summary>
        /// Before the download finishes this stub gives null, while Unity's bytes gives an empty
        /// array.
        /// </summary>
        public byte[] bytes {
            get { return isDone ? data : null; }
        }

        public string text {
            get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture {
            get {
                Texture2D tex = new Texture2D(2, 2);
                if (bytes != null) tex.LoadImage(bytes);
                return tex;
            }
        }
    }

    public class WWWForm {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
