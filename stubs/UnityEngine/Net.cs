// Stand-in for the Unity engine (not the engine itself): WWW and WWWForm do real HTTP through HttpClient and
// read file:// URLs. A request started in one frame is complete by the next frame, and not before.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<WWW> pending = new List<WWW>();
		readonly Task task;
		readonly int frame = Time.frameCount;
		byte[] m_bytes;
		string m_error;

		public string url { get; private set; }
		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, form == null ? null : new FormUrlEncodedContent(form.fields)) { }

		WWW(string url, HttpContent content)
		{
			this.url = url;
			task = Fetch(url, content);
			lock (pending) pending.Add(this);
		}

		async Task Fetch(string url, HttpContent content)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					m_bytes = await System.IO.File.ReadAllBytesAsync(new Uri(url).LocalPath).ConfigureAwait(false);
					return;
				}
				using (var resp = content == null ? await client.GetAsync(url).ConfigureAwait(false) : await client.PostAsync(url, content).ConfigureAwait(false))
				{
					m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { m_error = (e.InnerException ?? e).Message; m_bytes = new byte[0]; }
		}

		// Called at the start of each frame: requests from earlier frames finish before the scripts look at them.
		internal static void CompletePending()
		{
			WWW[] list;
			lock (pending) { list = pending.ToArray(); pending.Clear(); }
			foreach (var w in list) w.task.Wait(TimeSpan.FromSeconds(30));
		}

		public bool isDone { get { return task.IsCompleted && Time.frameCount > frame; } }
		public float progress { get { return isDone ? 1 : 0; } }
		public string error { get { return isDone ? m_error : null; } }
		public string text { get { return isDone && m_bytes != null ? System.Text.Encoding.UTF8.GetString(m_bytes) : ""; } }
	}
}
