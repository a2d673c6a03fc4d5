// Stand-in for UnityEngine.WWW, WWWForm and Texture2D: a real HTTP request (GET, or POST of a form) made with HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Makes a real HTTP GET, or a POST of the form's fields, through one shared HttpClient that,
    /// unlike Unity's WWW, gives up after ten seconds.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data = new byte[0];
        string failure;
        Texture2D tex;

        readonly string url;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Fetch(form);
        }

        async void Fetch(WWWForm form)
        {
            try
            {
                HttpResponseMessage r = form == null
                    ? await client.GetAsync(url, cancel.Token)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields), cancel.Token);
                using (r)
                {
                    data = await r.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        public override bool keepWaiting { get { return !done; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return done ? tex ?? (tex = new Texture2D(data)) : null; } }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }
    }

    public class Texture2D : Texture
    {
        public readonly int width, height;
        public readonly byte[] bytes;

        // Size read from the PNG header (IHDR); 8x8 for anything else, as Unity shows a texture it can't read.
        public Texture2D(byte[] data)
        {
            bytes = data ?? new byte[0];
            bool png = bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
            // No pixels are decoded, and a JPEG, which Unity reads, also gets 8x8 here.
            width = png ? BigEndian(16) : 8;
            height = png ? BigEndian(20) : 8;
        }

        int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
    }
}
