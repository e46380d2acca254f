/*
 * Stand-in for the Unity engine's WWW and WWWForm: a real HTTP GET, or a multipart POST with a
 * form, started at once on construction and read once it is done.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly MultipartFormDataContent m_content = new MultipartFormDataContent();

        public void AddBinaryData(string p_field, byte[] p_contents, string p_fileName, string p_mimeType)
        {
            ByteArrayContent part = new ByteArrayContent(p_contents);
            part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(p_mimeType);
            m_content.Add(part, p_field, p_fileName);
        }
    }

    public class WWW
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly Task<string> m_request;

        public WWW(string p_url) : this(p_url, null) { }

        public WWW(string p_url, WWWForm p_form)
        {
            m_request = Send(p_url, p_form);
        }

        // Runs apart from the caller's thread and its synchronization context, as the engine's
        // requests do.
        static async Task<string> Send(string p_url, WWWForm p_form)
        {
            HttpResponseMessage response = p_form == null
                ? await s_client.GetAsync(p_url).ConfigureAwait(false)
                : await s_client.PostAsync(p_url, p_form.m_content).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        public bool isDone { get { return m_request.IsCompleted; } }

        /// Null while the request runs and once it has succeeded.
        public string error
        {
            get
            {
                if (!m_request.IsCompleted || m_request.Status == TaskStatus.RanToCompletion) return null;
                return m_request.IsCanceled ? "Request timed out" : m_request.Exception.InnerException.Message;
            }
        }

        public string text { get { return m_request.Status == TaskStatus.RanToCompletion ? m_request.Result : ""; } }

        public static string EscapeURL(string p_text) { return WebUtility.UrlEncode(p_text); }
    }
}
