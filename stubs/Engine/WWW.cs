// Stand-in for Unity's WWW: a real HTTP request to the address given, done in the background;
// isDone, error and text as Unity reports them. No asset bundles are served.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> m_Task;

        public WWW(string url)
        {
            this.url = url;
            m_Task = Fetch(url);
        }

        static async Task<byte[]> Fetch(string url)
        {
            using (HttpResponseMessage response = await s_Client.GetAsync(url).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }
        public bool isDone { get { return m_Task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return m_Task.IsFaulted ? m_Task.Exception.GetBaseException().Message : null; } }
        public byte[] bytes { get { return isDone && error == null ? m_Task.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public AssetBundle assetBundle { get { return null; } }

        // A PNG's size is read from its header; the pixels are not decoded.
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (b.Length < 24) return new Texture2D(0, 0);
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }
    }
}
