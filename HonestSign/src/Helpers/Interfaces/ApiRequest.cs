/*
 * Describes an HTTP-style request by its method, path, headers, query parameters and content.
 */
using System;
using System.Collections.Generic;

namespace HonestSign.Helpers.Interfaces {
    /// <summary>
    /// Verbs that IApiRequest.Method can hold.
    /// </summary>
    public enum ApiRequestMethod {
        GET,
        POST,
        PUT,
        DELETE
    }

    public interface IApiRequest {
        IDictionary<string, string> Headers { get; }
        IDictionary<string, string> QueryParameters { get; }
        string Path { get; }
        ApiRequestMethod Method { get; }
        Object Content { get; }

        /// <summary>
        /// Each setter returns an IApiRequest, so calls can be chained fluently.
        /// </summary>
        IApiRequest SetMethod(ApiRequestMethod method);
        IApiRequest SetParameter(string key, string value);
        IApiRequest SetHeader(string key, string value);
        IApiRequest SetPath(string path);
        IApiRequest SetContent(object content);
    }
}
