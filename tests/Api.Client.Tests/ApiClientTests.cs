/*
 * Drives the API client against a fake server handler through the TestApi fixture. Each test
 * replaces the server's Answer delegate, then inspects the requests it Received, the captured log
 * entries and the returned ApiResponse. Together the tests pin down how a call becomes a request:
 * the absolute address is the base address plus the endpoint, the body is camelCase JSON, and the
 * Bearer header comes from the call. They also cover how answers and exceptions map to success or
 * error types, and the health and server-information helpers.
 */
using GallaTor.Domain.Authentication.DTOs;
using GallaTor.Net.Http;

using Microsoft.Extensions.Logging;

using System.IdentityModel.Tokens.Jwt;
using System.Net;

namespace GallaTor.Tests;

public sealed class ApiClientTests : IDisposable
{
    /// <summary>
    /// xUnit creates one class instance per test, so each test gets its own fake server, received
    /// list and log.
    /// </summary>
    private readonly TestApi _api = new();

    public void Dispose() => _api.Dispose();

    [Fact]
    public async Task RequestAsync_sends_the_call_with_its_body_and_headers_and_reads_the_success()
    {
        var location = new Uri("http://api.test/v1/update/appversions/1");
        // A 201 with text content and a Location header checks that the status, the media type and
        // the location are copied into SuccessResponse.
        _api.Server.Answer = _ => new(HttpStatusCode.Created) { Content = new StringContent("x"), Headers = { Location = location } };
        var call = _api.Calls.Login(new LoginRequest { Login = "jean", Password = "secret" });
        var token = new JwtSecurityToken(TestApi.Token(60));
        // The token is put on the call itself, so the Authorization header checked below comes
        // from the call's HttpHeaders, without any login.
        call.AddJwtToken(token);

        var response = await _api.Client.RequestAsync(call);
        // GetCurrentUser is a call without content, so the second received request has a null
        // body.
        var empty = await _api.Client.RequestAsync(_api.Calls.Admin.Debug.GetCurrentUser());

        var (request, body) = _api.Server.Received[0];
        Assert.Equal((HttpMethod.Post, "http://api.test/v1/login"), (request.Method, request.RequestUri!.AbsoluteUri));
        // Web serializer options give camelCase names, so Login becomes "login".
        Assert.Equal("""{"login":"jean","password":"secret"}""", body);
        Assert.Equal($"Bearer {token.RawData}", request.Headers.Authorization!.ToString());
        // The request is logged at Debug level with the method, the absolute address and the same
        // JSON as the body.
        Assert.Contains(_api.Log.Entries, e => e.Level == LogLevel.Debug && e.Message.Contains("POST à l'adresse http://api.test/v1/login") && e.Message.Contains("\"login\":\"jean\""));
        Assert.True(response.IsSuccess);
        Assert.Equal((HttpStatusCode.Created, "text/plain", location), (response.SuccessResponse.StatusCode, response.SuccessResponse.ContentMediaType, response.SuccessResponse.Location));
        Assert.Equal((HttpMethod.Get, "http://api.test/v1/admin/debug/user", null), (_api.Server.Received[1].Request.Method, _api.Server.Received[1].Request.RequestUri!.AbsoluteUri, _api.Server.Received[1].Body));
        Assert.True(empty.IsSuccess);
    }

    [Fact]
    public async Task Error_statuses_become_Problem_errors()
    {
        _api.Server.Answer = _ => TestApi.Answer(HttpStatusCode.UnprocessableEntity,
            """{"title":"Invalide","detail":"La version est invalide.","errors":[{"code":"version.bad","message":"Numéro absent"}]}""",
            "application/problem+json");
        var problem = await _api.Client.RequestAsync(_api.Calls.Admin.Debug.GetCurrentConfig());

        // A plain-text 503 is also reported as HttpErrorType.Problem, as is the problem+json 422,
        // so this type does not depend on the media type.
        _api.Server.Answer = _ => TestApi.Answer(HttpStatusCode.ServiceUnavailable, "down", "text/plain");
        var other = await _api.Client.RequestAsync(_api.Calls.Admin.Debug.GetCurrentConfig());

        Assert.Equal((HttpErrorType.Problem, HttpStatusCode.UnprocessableEntity, "La version est invalide."),
                     (problem.ErrorResponse!.ErrorType, problem.ErrorResponse.ErrorStatusCode, problem.ErrorResponse.ErrorMessage));
        var error = Assert.Single(problem.ErrorResponse.Errors!);
        Assert.Equal(("version.bad", "Numéro absent"), (error.Code, error.Message));
        Assert.Equal((HttpErrorType.Problem, HttpStatusCode.ServiceUnavailable), (other.ErrorResponse!.ErrorType, other.ErrorResponse.ErrorStatusCode));
    }

    [Theory]
    [InlineData(typeof(HttpRequestException), HttpErrorType.HttpRequestException)]
    [InlineData(typeof(TaskCanceledException), HttpErrorType.TaskCanceledException)]
    [InlineData(typeof(FormatException), HttpErrorType.UnhandledException)]
    public async Task Exceptions_while_sending_get_their_own_error_type(Type exceptionType, HttpErrorType expected)
    {
        // Throwing from the handler stands for a failure while sending. HttpRequestException and
        // TaskCanceledException map to their own types, and the FormatException case falls to
        // UnhandledException. None of them has a status code, since no response exists.
        _api.Server.Answer = _ => throw (Exception)Activator.CreateInstance(exceptionType)!;

        var response = await _api.Client.RequestAsync(_api.Calls.Update.AvailableApps(true));

        Assert.Equal((false, expected, null), (response.IsSuccess, response.ErrorResponse!.ErrorType, response.ErrorResponse.ErrorStatusCode));
    }

    [Fact]
    public async Task A_missing_base_address_gives_an_InvalidOperationException_error()
    {
        // With no base address, RequestAsync returns an error instead of throwing, and nothing
        // reaches the server.
        using var api = new TestApi(baseAddress: null);

        var response = await api.Client.RequestAsync(api.Calls.Update.AvailableApps(true));

        Assert.Equal(HttpErrorType.InvalidOperationException, response.ErrorResponse!.ErrorType);
        Assert.Equal("L'HttpClient n'a pas d'adresse de base : aucune adresse trouvée.", response.ErrorResponse.ErrorMessage);
        Assert.Empty(api.Server.Received);
    }

    [Fact]
    public async Task An_endpoint_starting_with_a_slash_is_refused()
    {
        // A leading slash throws ArgumentException from RequestAsync instead of returning an error
        // response, and the message quotes the endpoint.
        var ex = await Assert.ThrowsAsync<ArgumentException>(() => _api.Client.RequestAsync(new EmptyApiCall(HttpMethod.Get, "/healthz")));

        Assert.Contains("\"/healthz\"", ex.Message);
        Assert.Empty(_api.Server.Received);
    }

    [Fact]
    public async Task LogError_logs_a_failure_once_and_a_success_never()
    {
        var success = await _api.Client.RequestAsync(_api.Calls.Update.AvailableApps(true));
        _api.Server.Answer = _ => new(HttpStatusCode.NotFound);
        var failure = await _api.Client.RequestAsync(_api.Calls.Update.AvailableApps(true));
        var logger = _api.Log.CreateLogger("test");
        // Entries are cleared so that only what LogError writes is counted, not the Debug lines of
        // the two requests.
        _api.Log.Entries.Clear();

        success.LogError(logger);
        failure.LogError(logger);

        var entry = Assert.Single(_api.Log.Entries);
        Assert.Equal(LogLevel.Error, entry.Level);
        Assert.Contains("GET http://api.test/v1/update?isrelease=True", entry.Message);
    }

    /// <summary>
    /// "Healthy" gives an empty string, other text on a success is returned as it is, and a failed
    /// status gives a fixed message.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.OK, "Healthy", "")]
    [InlineData(HttpStatusCode.OK, "Degraded", "Degraded")]
    [InlineData(HttpStatusCode.ServiceUnavailable, "Unhealthy", "Api call failed !")]
    public async Task CheckHealth_reads_the_status(HttpStatusCode status, string answer, string expected)
    {
        _api.Server.Answer = _ => TestApi.Answer(status, answer, "text/plain");

        Assert.Equal(expected, await _api.Client.CheckHealth());
        // The health route sits at the root of the base address, with no version prefix.
        Assert.Equal("http://api.test/healthz", _api.Server.Received[0].Request.RequestUri!.AbsoluteUri);
    }

    [Fact]
    public void ServerInformation_is_read_from_the_base_address()
    {
        using var secured = new TestApi("https://api.test:8443/");
        using var none = new TestApi(baseAddress: null);

        // The host, the port and IsSecured (from the https scheme) come from the base address.
        // Without one, reading the property throws, unlike RequestAsync, which returns an error.
        Assert.Equal(new("api.test", 8443, true), secured.Client.ServerInformation);
        Assert.Throws<InvalidOperationException>(() => none.Client.ServerInformation);
    }
}
