// Stand-in for Unity (not Unity's code): WWW and WWWForm over HttpClient.
// A URL with no scheme gets http://; ELETD_HOST_MAP ("host=addr:port[,host2=addr:port]") sends a host elsewhere.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public sealed class WWW
	{
		/// <summary>
		/// Requests fail after ten seconds here, while Unity's WWW has no timeout of its own.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }; // chosen: ten seconds
		readonly Task task;
		string body = "", failure;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			var uri = MapHost(url.Contains("://") ? url : "http://" + url);
			task = Task.Run(async () =>
			{
				try
				{
					using var response = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
					body = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { failure = e.Message; }
			});
		}

		static Uri MapHost(string url)
		{
			var b = new UriBuilder(url);
			foreach (var entry in (Environment.GetEnvironmentVariable("ELETD_HOST_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				var kv = entry.Split('=');
				if (kv.Length != 2 || !string.Equals(kv[0].Trim(), b.Host, StringComparison.OrdinalIgnoreCase)) continue;
				var target = kv[1].Trim().Split(':');
				b.Host = target[0];
				if (target.Length > 1) b.Port = int.Parse(target[1]);
			}
			return b.Uri;
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return isDone ? body : ""; } }
		public string error { get { return isDone ? failure : null; } }
	}
}
