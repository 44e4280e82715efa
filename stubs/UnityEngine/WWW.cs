// Stand-in for Unity's UnityEngine.WWW: real HTTP on a background thread; only the members the game calls.
// The setting WWW_HOST (host:port) sends every request to that address, keeping the URL's path and query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly object m_lock = new object();
		private volatile bool m_isDone;
		private float m_progress;
		private byte[] m_bytes = new byte[0];
		private string m_error;
		private Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		private HttpWebRequest m_request;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			// The caller may change its header table after this call (WWW_Wrapper keeps a static one).
			Dictionary<string, string> copy = headers == null ? null : new Dictionary<string, string>(headers);
			string target = Redirect(url);
			ThreadPool.QueueUserWorkItem(_ => Run(target, postData, copy));
		}

		public override bool keepWaiting
		{
			get { return !m_isDone; }
		}

		public bool isDone
		{
			get { return m_isDone; }
		}

		public float progress
		{
			get { return m_progress; }
		}

		public byte[] bytes
		{
			get { return m_isDone ? m_bytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				if (!m_isDone)
				{
					return string.Empty;
				}
				// Always decoded as UTF-8 here; Unity's WWW takes the encoding from the response's
				// Content-Type charset.
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public string error
		{
			get { return m_isDone ? m_error : null; }
		}

		/// <summary>Header names in upper case, as Unity gives them, with "STATUS" holding the status line.</summary>
		public Dictionary<string, string> responseHeaders
		{
			get { return m_isDone ? m_responseHeaders : new Dictionary<string, string>(); }
		}

		public void Dispose()
		{
			HttpWebRequest request;
			lock (m_lock)
			{
				request = m_isDone ? null : m_request;
			}
			if (request != null)
			{
				request.Abort();
			}
		}

		/// <summary>With WWW_HOST set, the same path and query on that host (plain http).</summary>
		private static string Redirect(string url)
		{
			string host = Environment.GetEnvironmentVariable("WWW_HOST");
			if (string.IsNullOrEmpty(host))
			{
				return url;
			}
			Uri uri = new Uri(url);
			return "http://" + host + uri.PathAndQuery;
		}

		private void Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				lock (m_lock)
				{
					m_request = request;
				}
				request.Method = postData != null ? "POST" : "GET";
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> item in headers)
					{
						if (string.Equals(item.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
						{
							contentType = item.Value;
						}
						else if (string.Equals(item.Key, "User-Agent", StringComparison.OrdinalIgnoreCase))
						{
							request.UserAgent = item.Value;
						}
						else
						{
							request.Headers[item.Key] = item.Value;
						}
					}
				}
				if (postData != null)
				{
					request.ContentType = contentType;
					request.ContentLength = postData.Length;
					using (Stream body = request.GetRequestStream())
					{
						body.Write(postData, 0, postData.Length);
					}
				}

				HttpWebResponse response;
				try
				{
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException e) when (e.Response != null)
				{
					response = (HttpWebResponse)e.Response;
				}
				using (response)
				{
					Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
					responseHeaders["STATUS"] = "HTTP/" + response.ProtocolVersion + " " + (int)response.StatusCode + " " + response.StatusDescription;
					foreach (string key in response.Headers.AllKeys)
					{
						responseHeaders[key.ToUpperInvariant()] = response.Headers[key];
					}
					m_responseHeaders = responseHeaders;

					long length = response.ContentLength;
					MemoryStream received = new MemoryStream();
					using (Stream stream = response.GetResponseStream())
					{
						byte[] buffer = new byte[8192];
						int size;
						while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
						{
							received.Write(buffer, 0, size);
							if (length > 0)
							{
								m_progress = Math.Min(0.99f, (float)received.Length / length);
							}
						}
					}
					m_bytes = received.ToArray();
					if ((int)response.StatusCode >= 400)
					{
						m_error = (int)response.StatusCode + " " + response.StatusDescription;
					}
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
			finally
			{
				m_progress = 1.0f;
				lock (m_lock)
				{
					m_isDone = true;
				}
			}
		}
	}
}
