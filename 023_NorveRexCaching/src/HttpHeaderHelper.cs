/*
 * Static helpers that adjust an outgoing WCF web response: one turns it into an empty-bodied 304
 * Not Modified reply, the other tells clients and proxies not to cache it.
 */
using System.Net;
using System.ServiceModel.Web;

namespace NorveRex.Caching
{
	public class HttpHeaderHelper
	{
		private static string NoCache = "no-cache";
		private static string MinusOne = "-1";

		public static void SetNotModifiedHeaders(OutgoingWebResponseContext response)
		{
			response.SuppressEntityBody = true;
			response.StatusCode = System.Net.HttpStatusCode.NotModified;

		}
		public static void SetNoCacheHeaders(OutgoingWebResponseContext response)
		{
			response.Headers.Add(HttpResponseHeader.CacheControl, NoCache);	//HTTP1.1
			response.Headers.Add(HttpResponseHeader.Pragma, NoCache);	// for cache servers/proxies which might not understand 1.1
			// An Expires value of -1 is not a valid date, so caches treat the response as already
			// expired.
			response.Headers.Add(HttpResponseHeader.Expires, MinusOne); // for cache servers/proxies
		}

	}
}
