// Stand-in for Unity's WWW (engine stand-in): a real GET over http(s) with HttpClient (which honours the HTTP proxy settings) or file://, waited on as a coroutine's yield.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		private volatile bool _isDone;
		private byte[] _bytes = new byte[0];
		private string _error;

		public WWW(string url)
		{
			Task.Run(() => Get(url));
		}

		public bool isDone { get { return _isDone; } }
		public string error { get { return _isDone ? _error : null; } }
		public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }
		public override bool keepWaiting { get { return !_isDone; } }

		private async Task Get(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					_bytes = await File.ReadAllBytesAsync(uri.LocalPath, _cancel.Token);
				}
				else
				{
					using (HttpClient client = new HttpClient())
					using (HttpResponseMessage response = await client.GetAsync(uri, _cancel.Token))
					{
						_bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
						if (!response.IsSuccessStatusCode)
							_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
			_isDone = true;
		}

		// Aborts a request that is still running.
		public void Dispose()
		{
			_cancel.Cancel();
		}
	}
}
