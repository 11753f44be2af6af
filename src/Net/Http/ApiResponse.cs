/*
 * Holds the outcome of one HTTP call as either a success wrapping the response or an error
 * describing what went wrong, plus the request's URI, method and content. Static factories map
 * each kind of outcome to one of two private constructors, which set exactly one of
 * SuccessResponse and ErrorResponse, and IsSuccess says which. Content readers first pass through
 * CheckAndGetContent, which rejects error outcomes and mismatched media types, then decode text, a
 * Guid or JSON. LogError writes error outcomes to a logger and ignores successes.
 */
using GallaTor.Domain.Primitives;
using GallaTor.Extensions;
using GallaTor.Net.Http.Exceptions;

using Microsoft.Extensions.Logging;

using System.Diagnostics.CodeAnalysis;
using System.Net.Http.Json;

using static System.Net.Mime.MediaTypeNames;

namespace GallaTor.Net.Http;

public sealed class ApiResponse
{
    /// <summary>
    /// Only the request's URI, method and content references are kept, not the request message
    /// itself.
    /// </summary>
    private ApiResponse(HttpRequestMessage request, HttpSuccessResponse successResponse)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(successResponse);

        RequestUri = request.RequestUri;
        RequestMethod = request.Method;
        RequestContent = request.Content;
        SuccessResponse = successResponse;
        IsSuccess = true;
    }

    private ApiResponse(HttpRequestMessage request, HttpErrorResponse errorResponse)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(errorResponse);

        RequestUri = request.RequestUri;
        RequestMethod = request.Method;
        RequestContent = request.Content;
        ErrorResponse = errorResponse;
        IsSuccess = false;
    }

    /// <summary>
    /// The attributes tie nullability to this flag: true guarantees SuccessResponse and false
    /// guarantees ErrorResponse, matching what each constructor sets.
    /// </summary>
    [MemberNotNullWhen(true, nameof(SuccessResponse))]
    [MemberNotNullWhen(false, nameof(ErrorResponse))]
    public bool IsSuccess { get; init; }

    [MemberNotNullWhen(false, nameof(SuccessResponse))]
    [MemberNotNullWhen(true, nameof(ErrorResponse))]
    public bool IsError => !IsSuccess;

    public HttpSuccessResponse? SuccessResponse { get; init; }

    public HttpErrorResponse? ErrorResponse { get; init; }

    public Uri? RequestUri { get; init; }

    public HttpMethod? RequestMethod { get; init; }

    public HttpContent? RequestContent { get; init; }

    public static ApiResponse FromSuccessResponse(HttpRequestMessage request, HttpResponseMessage response)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(response);
        // A non-success status such as 404 throws here instead of building an error outcome; the
        // sending pipeline catches that InvalidOperationException and records it under that error
        // type with no status code.
        if (!response.IsSuccessStatusCode)
        {
            throw new InvalidOperationException(CB_Net_Http.ApiResponse_FromSuccessResponse_InvalidOperationException.ToFormatInvariant(response.StatusCode));
        }
        var successResponse = new HttpSuccessResponse(response);
        return new ApiResponse(request, successResponse);
    }

    [CLSCompliant(false)]
    public static ApiResponse FromProblemDetailsException(HttpRequestMessage request, ProblemDetailsException pbEx)
    {
        ArgumentNullException.ThrowIfNull(pbEx);
        // Only this error kind keeps an HTTP status code and the exception's error list; the other
        // factories pass an empty list and null.
        var errorResponse = new HttpErrorResponse(pbEx.Message, pbEx.Errors, HttpErrorType.Problem, pbEx.Response.StatusCode);
        return new ApiResponse(request, errorResponse);
    }

    public static ApiResponse FromInvalidOperationException(HttpRequestMessage request, InvalidOperationException invalidOpEx)
    {
        ArgumentNullException.ThrowIfNull(invalidOpEx);
        var errorResponse = new HttpErrorResponse(invalidOpEx.Message, [], HttpErrorType.InvalidOperationException, null);
        return new ApiResponse(request, errorResponse);
    }

    public static ApiResponse FromHttpRequestException(HttpRequestMessage request, HttpRequestException httpRequestEx)
    {
        ArgumentNullException.ThrowIfNull(httpRequestEx);
        var errorResponse = new HttpErrorResponse(httpRequestEx.Message, [], HttpErrorType.HttpRequestException, null);
        return new ApiResponse(request, errorResponse);
    }

    public static ApiResponse FromTaskCanceledException(HttpRequestMessage request, TaskCanceledException taskCanceledEx)
    {
        ArgumentNullException.ThrowIfNull(taskCanceledEx);
        var errorResponse = new HttpErrorResponse(taskCanceledEx.Message, [], HttpErrorType.TaskCanceledException, null);
        return new ApiResponse(request, errorResponse);
    }

    public static ApiResponse FromUnhandledException(HttpRequestMessage request, Exception ex)
    {
        ArgumentNullException.ThrowIfNull(ex);
        var errorResponse = new HttpErrorResponse(ex.Message, [], HttpErrorType.UnhandledException, null);
        return new ApiResponse(request, errorResponse);
    }

    public string GetContentAsString()
    {
        var content = CheckAndGetContent(Text.Plain);
        // Blocks on the asynchronous read through Result; the content must be text/plain or
        // CheckAndGetContent throws first.
        return content.ReadAsStringAsync().Result;
    }

    public Guid GetContentAsGuid()
    {
        var content = CheckAndGetContent(Text.Plain);
        var contenu = content.ReadAsStringAsync().Result;
        // Guid.Parse throws FormatException when the body text is not a valid Guid.
        return Guid.Parse(contenu);
    }

    public async Task<T> GetContentAsJsonAsync<T>() where T : class
    {
        var content = CheckAndGetContent(Application.Json);
        // A JSON null body deserializes to null, which fails the pattern and throws instead of
        // returning null.
        if (await content.ReadFromJsonAsync<T>() is not T model)
        {
            var typename = typeof(T).FullName ?? "UnknownType";
            throw new InvalidOperationException(CB_Net_Http.ApiResponse_Get_JsonDeserializationFailed.ToFormatInvariant(typename));
        }

        return model;
    }

    public async IAsyncEnumerable<T> GetContentAsJsonEnumerableAsync<T>() where T : class
    {
        var content = CheckAndGetContent(Application.Json);
        IAsyncEnumerable<T?> resultsStream = content.ReadFromJsonAsAsyncEnumerable<T>();
        await foreach (var item in resultsStream)
        {
            // Items already yielded stay delivered; a null element throws partway through the
            // stream.
            if (item is not T model)
            {
                var typename = typeof(T).FullName ?? "UnknownType";
                throw new InvalidOperationException(CB_Net_Http.ApiResponse_Get_JsonDeserializationFailed.ToFormatInvariant(typename));
            }
            yield return model;
        }
    }

    private HttpContent CheckAndGetContent(string requiredMediaType)
    {
        // Error outcomes have no content to read, so every reader throws here for them.
        if (SuccessResponse == null)
        {
            throw new InvalidOperationException(CB_Net_Http.ApiResponse_Get_NotSuccessResponse);
        }

        // The comparison is an exact string match, so a missing media type becomes empty and never
        // matches the required type, raising ResponseMismatchException.
        var mt = SuccessResponse.ContentMediaType ?? string.Empty;
        if (mt != requiredMediaType)
        {
            throw new ResponseMismatchException(requiredMediaType, mt);
        }

        return SuccessResponse.Content;
    }

    public void LogError(ILogger logger)
    {
        ArgumentNullException.ThrowIfNull(logger);

        // Success outcomes have nothing to log; past this check the compiler knows ErrorResponse
        // is not null.
        if (IsSuccess)
        {
            return;
        }

        logger.LogError("L\'appel '{RequestMethod} {RequestUri}' a produit une erreur de type '{LibelleErrorType}' avec le message : {ErrorMessage}",
                        RequestMethod,
                        RequestUri,
                        ErrorResponse.LibelleErrorType,
                        ErrorResponse.ErrorMessage);
    }
}
