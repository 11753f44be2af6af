using System;
using System.Net;
using System.Net.Http.Headers;

namespace GallaTor.Net.Http
{
    /// <summary>
    /// An API response with basic information about the response.
    /// </summary>
    public interface IApiResponse
    {
        /// <summary>
        /// Gets the status code of the underlying HTTP response.
        /// </summary>
        HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Gets the data returned by the underlying HTTP response.
        /// </summary>
        object Data { get; }

        /// <summary>
        /// Gets the headers from the underlying HTTP response.
        /// </summary>
        HttpResponseHeaders Headers { get; }

        /// <summary>
        /// Gets the URI of the redirect returned by the underlying HTTP response.
        /// </summary>
        Uri Location { get; }
    }
}
