// Replacement of UnityHTTP's Request (with the game's Send(key, callback)): real HTTP through HttpClient,
// the URL mapped by the host setting; the callback runs on the main thread from the frame loop.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public enum RequestState
	{
		Waiting,
		Reading,
		Done,
		Timeout
	}

	public class Request
	{
		private const int TimeoutMs = 15000;
		private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		public bool synchronous = false;
		public RequestState state = RequestState.Waiting;
		public Response response;
		public Exception exception;

		private readonly string method;
		private readonly string uri;
		private readonly byte[] bytes;

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method;
			this.uri = uri;
			this.bytes = bytes;
		}

		/// <summary>
		/// key is the game's encrypt key: with one, the reply is the game's encrypted form, read
		/// through response.DecryptText; null means a plain reply.
		/// </summary>
		public void Send(string key, Action<Request> onComplete)
		{
			state = RequestState.Reading;
			UnityEngine.Networking.HostMap.Begin();
			Task task = Run(key).ContinueWith(t => UnityEngine.Networking.HostMap.End());
			if (synchronous)
			{
				task.Wait();
				if (onComplete != null)
					onComplete(this);
				return;
			}
			RequestRunner.Wait(task, this, onComplete);
		}

		private async Task Run(string key)
		{
			using (CancellationTokenSource cts = new CancellationTokenSource(TimeoutMs))
			{
				try
				{
					HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), UnityEngine.Networking.HostMap.Apply(uri));
					if (bytes != null)
						message.Content = new ByteArrayContent(bytes);
					using (HttpResponseMessage reply = await client.SendAsync(message, cts.Token).ConfigureAwait(false))
					{
						byte[] body = await reply.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
						response = new Response((int)reply.StatusCode, body, key);
					}
					state = RequestState.Done;
				}
				catch (OperationCanceledException e)
				{
					exception = e;
					state = RequestState.Timeout;
				}
				catch (Exception e)
				{
					exception = e;
					state = RequestState.Done;
				}
			}
		}
	}

	/// <summary>
	/// Hidden object that waits for the requests over frames and calls their callbacks.
	/// </summary>
	internal class RequestRunner : MonoBehaviour
	{
		private static RequestRunner instance;

		public static void Wait(Task task, Request request, Action<Request> onComplete)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("HTTPRequestRunner");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<RequestRunner>();
			}
			instance.StartCoroutine(WaitFor(task, request, onComplete));
		}

		private static IEnumerator WaitFor(Task task, Request request, Action<Request> onComplete)
		{
			while (!task.IsCompleted)
				yield return null;
			if (onComplete != null)
				onComplete(request);
		}
	}
}
