/*
 * Response contracts, holding either a parsed JSON token or a raw byte payload.
 */
using Newtonsoft.Json.Linq;

namespace HonestSign.Helpers.Interfaces {
	public interface IApiResponse {
		 JToken ResponceObject { get; }
	}

	public interface IApiRawResponse {
		byte[] RawData { get; }
	}
}
