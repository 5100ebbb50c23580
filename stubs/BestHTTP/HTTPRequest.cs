// Stand-in for the HTTP plug-in's HTTPRequest (namespace BestHTTP): sends through one shared HttpClient and calls back on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPRequest
	{
		// One client for every request: no proxy, and a timeout above the game's own 20 and 30 s.
		private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };

		private readonly HTTPMethods methodType;
		private readonly OnRequestFinishedDelegate callback;
		private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			this.Uri = uri;
			this.methodType = methodType;
			this.callback = callback;
		}

		public Uri Uri { get; private set; }

		public byte[] RawData { get; set; }

		public HTTPResponse Response { get; private set; }

		public void SetHeader(string name, string value)
		{
			headers[name] = value;
		}

		/// <summary>
		/// Sends on the thread pool; the callback is queued for the next frame on the main thread.
		/// A request that gets no answer at all (refused, reset, timed out) calls back with a null
		/// response.
		/// </summary>
		public HTTPRequest Send()
		{
			Task.Run(async () => {
				HTTPResponse response = await Exchange();
				UnityEngine.EngineLoop.RunOnMainThread(() => {
					Response = response;
					if (callback != null) {
						callback(this, response);
					}
				});
			});
			return this;
		}

		private async Task<HTTPResponse> Exchange()
		{
			try {
				using (var message = new HttpRequestMessage(new HttpMethod(methodType.ToString().ToUpperInvariant()), Uri)) {
					if (RawData != null) {
						message.Content = new ByteArrayContent(RawData);
					}
					foreach (KeyValuePair<string, string> header in headers) {
						if (!header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) {
							message.Headers.TryAddWithoutValidation(header.Key, header.Value);
						} else if (message.Content != null) {
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
					using (HttpResponseMessage reply = await client.SendAsync(message)) {
						byte[] data = await reply.Content.ReadAsByteArrayAsync();
						var replyHeaders = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
						foreach (var header in reply.Headers) {
							replyHeaders[header.Key] = new List<string>(header.Value);
						}
						foreach (var header in reply.Content.Headers) {
							replyHeaders[header.Key] = new List<string>(header.Value);
						}
						return new HTTPResponse((int)reply.StatusCode, data, replyHeaders);
					}
				}
			} catch (Exception) {
				return null;
			}
		}
	}
}
