/*
 * Creates requests with MakeRequest and sends them asynchronously, returning parsed JSON or raw
 * bytes.
 */
using System;
using System.Threading.Tasks;

namespace HonestSign.Helpers.Interfaces {
	public interface IApiAccessor {
		Uri BaseURI { get; }

		IApiRequest MakeRequest();

		Task<IApiResponse> DoRequestAsync(IApiRequest request);
		Task<IApiRawResponse> DoRequestRawAsync(IApiRequest request);
	}
}
