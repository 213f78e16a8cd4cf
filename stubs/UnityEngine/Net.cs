// Stands in for the Unity engine: WWW, sending real HTTP through System.Net.Http.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>The request runs at once; a look at isDone, text or error waits for its answer, so a
	/// reply counts as arriving within the frame (as a local server's does).</summary>
	public class WWW : CustomYieldInstruction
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

		public bool isDone { get { task.Wait(); return true; } }
		public string text { get { task.Wait(); return _text; } }
		public string error { get { task.Wait(); return _error; } }
		public override bool keepWaiting { get { return !isDone; } }
	}
}
