// Stand-in for Unity's WWW: a real HTTP GET through a new HttpClient, which takes the standard
// HTTP_PROXY setting (HttpClient.DefaultProxy). A coroutine that yields it waits until it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        readonly Task m_Task;
        byte[] m_Bytes;

        public WWW(string url)
        {
            m_Task = Fetch(url);
        }

        async Task Fetch(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                using (var response = await client.GetAsync(url))
                {
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    m_Bytes = await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                m_Bytes = new byte[0];
            }
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public string error { get; private set; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return m_Bytes == null ? "" : System.Text.Encoding.UTF8.GetString(m_Bytes); } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(0, 0);
                t.LoadImage(m_Bytes);
                return t;
            }
        }
    }
}
