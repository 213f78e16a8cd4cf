// Stands in for the Unity engine: WWW, sending real HTTP through System.Net.Http.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>The request runs at once; a coroutine yielding it, or a look at text or error, waits for
	/// its answer, so a reply counts as arriving within the frame (as a local server's does).</summary>
	public class WWW : IEnumerator
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		string _text = "", _error;

		public WWW(string url) { task = Send(url); }

		async Task Send(string url)
		{
			try
			{
				using (HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false))
				{
					_text = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
		}

		public string text { get { task.Wait(); return _text; } }
		public string error { get { task.Wait(); return _error; } }
		public object Current { get { return null; } }
		public bool MoveNext() { task.Wait(); return false; }
		public void Reset() { }
	}
}
