// Stand-in for the HTTP plug-in's HTTPResponse (namespace BestHTTP): status, body and headers of one reply.
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
	public class HTTPResponse
	{
		private readonly byte[] data;
		private readonly Dictionary<string, List<string>> headers;

		internal HTTPResponse(int statusCode, byte[] data, Dictionary<string, List<string>> headers)
		{
			this.StatusCode = statusCode;
			this.data = data;
			this.headers = headers;
		}

		public int StatusCode { get; private set; }

		public string DataAsText
		{
			get { return data == null ? null : Encoding.UTF8.GetString(data); }
		}

		/// <summary>
		/// Null when the header is absent; the name is matched ignoring case.
		/// </summary>
		public string GetFirstHeaderValue(string name)
		{
			List<string> values;
			return headers.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
		}
	}
}
