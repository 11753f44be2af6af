/*
 * Wraps a failed API call as a RuntimeError carrying ProblemDetails, the request, and the response
 * when one was received. Both factories check their inputs and feed the private constructor, whose
 * title and detail fall back to fixed text when the problem leaves them null.
 */
using GallaTor.Domain.Primitives;
using GallaTor.Hosting;
using GallaTor.Net.Http.Exceptions;

using Microsoft.AspNetCore.Mvc;

using System.Diagnostics.CodeAnalysis;

namespace GallaTor.Net.Http;

public sealed class ApiError : RuntimeError
{
    private ApiError(ProblemDetails problem, List<Erreur> errors, HttpRequestMessage httpRequest, HttpResponseMessage? httpResponse, string detailledMessage) :
        base(problem.Title ?? nameof(ApiError),
             problem.Detail ?? "An ApiError occured.",
             detailledMessage,
             errors)
    {
        Problem = problem;
        HttpRequest = httpRequest;
        HttpResponse = httpResponse;
    }

    [CLSCompliant(false)]
    public ProblemDetails Problem { get; }

    public HttpRequestMessage HttpRequest { get; }

    public HttpResponseMessage? HttpResponse { get; }

    /// <summary>
    /// Lets callers read HttpResponse without a null check once this returns true; it is false for
    /// errors built from unhandled exceptions, which pass no response.
    /// </summary>
    [MemberNotNullWhen(true, nameof(HttpResponse))]
    public bool HasResponse => HttpResponse is not null;

    [CLSCompliant(false)]
    public static ApiError FromProblemDetails(ProblemDetailsException ex, HttpRequestMessage httpRequest)
    {
        ArgumentNullException.ThrowIfNull(ex);
        ArgumentNullException.ThrowIfNull(ex.Details);
        ArgumentNullException.ThrowIfNull(ex.Response);
        ArgumentNullException.ThrowIfNull(httpRequest);

        return new ApiError(ex.Details,
                            ex.Errors,
                            httpRequest,
                            ex.Response,
                            ex.ToDetailledMessage());
    }

    public static ApiError FromUnhandledException(Exception ex, HttpRequestMessage httpRequest)
    {
        ArgumentNullException.ThrowIfNull(ex);
        ArgumentNullException.ThrowIfNull(httpRequest);

        // Instance joins method and path, so a GET whose URI path is /api/items gives "GET
        // /api/items"; Status is 0 because there is no response, and the error list passed below
        // is empty.
        var problem = new ProblemDetails()
        {
            Instance = $"{httpRequest.Method} {httpRequest.RequestUri?.AbsolutePath}",
            Title = "Une exception non gérée s'est produite au niveau de l'application lors de l'appel à l'API.",
            Detail = ex.Message,
            Status = 0
        };

        return new ApiError(problem,
                            [],
                            httpRequest,
                            null,
                            ex.ToString());
    }
}
