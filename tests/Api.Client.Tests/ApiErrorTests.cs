/*
 * Builds ApiError values from two kinds of failure and checks what each keeps. A
 * ProblemDetailsException raised by ProblemDetailsHttpMessageHandler keeps the title, the detail,
 * the errors and the HTTP response. An arbitrary exception has no response, so its status is 0.
 */
using GallaTor.Net.Http;
using GallaTor.Net.Http.Exceptions;

using System.Net;

namespace GallaTor.Tests;

public sealed class ApiErrorTests
{
    [Fact]
    public async Task FromProblemDetails_keeps_the_problem_its_errors_and_the_response()
    {
        var server = new FakeApiHandler
        {
            Answer = _ => TestApi.Answer(HttpStatusCode.Conflict,
                """{"title":"Conflit","detail":"La version existe déjà.","errors":[{"code":"version.exists","message":"1.2.0"}],"traceId":"t-1"}""",
                "application/problem+json")
        };
        // The handler wraps the fake server, so a problem+json error answer makes SendAsync throw
        // instead of returning.
        using var http = new HttpClient(new ProblemDetailsHttpMessageHandler { InnerHandler = server });
        var request = new HttpRequestMessage(HttpMethod.Post, "http://api.test/v1/update/appversions");
        var ex = await Assert.ThrowsAsync<ProblemDetailsException>(() => http.SendAsync(request));

        var error = ApiError.FromProblemDetails(ex, request);

        Assert.Equal(("Conflit", "La version existe déjà."), (error.Title, error.Message));
        Assert.Equal("version.exists", Assert.Single(error.Errors).Code);
        Assert.True(error.HasResponse);
        Assert.Equal(HttpStatusCode.Conflict, error.HttpResponse.StatusCode);
        // DetailledMessage lists each error, indented by two spaces, under "Errors :". An extra
        // member such as traceId is written as "name : value".
        Assert.Contains("Errors :", error.DetailledMessage);
        Assert.Contains("  version.exists : 1.2.0", error.DetailledMessage);
        Assert.Contains("traceId : t-1", error.DetailledMessage);
    }

    [Fact]
    public void FromUnhandledException_has_status_zero_and_no_response()
    {
        var request = new HttpRequestMessage(HttpMethod.Get, "http://api.test/v1/update");
        var ex = new FormatException("Format inattendu");

        var error = ApiError.FromUnhandledException(ex, request);

        Assert.Equal((0, false, "Format inattendu"), (error.Problem.Status, error.HasResponse, error.Message));
        // Instance is the method and the path only, without the scheme and the host.
        Assert.Equal("GET /v1/update", error.Problem.Instance);
        Assert.Empty(error.Errors);
        // Without a problem body, the detailed message is the full ToString of the exception.
        Assert.Equal(ex.ToString(), error.DetailledMessage);
    }
}
