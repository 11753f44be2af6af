/*
 * Exercises JwtApiClient against the fake server built by TestApi: logging in, sending the bearer
 * token, renewing a token that is about to expire, and handling a refused login. xUnit creates a
 * new instance of the class for each test, so each test gets its own TestApi. The server's
 * Received list therefore starts empty, and its indexes follow the order of calls within that
 * test. Dispose releases the service provider after each test.
 */
using GallaTor.Domain.Authentication.DTOs;
using GallaTor.Security;

using Microsoft.Extensions.Logging;

using System.Net;
using System.Security.Claims;

namespace GallaTor.Tests;

public sealed class JwtApiClientTests : IDisposable
{
    private readonly TestApi _api = new();
    private readonly LoginRequest _login = new() { Login = "jean", Password = "secret" };

    public void Dispose() => _api.Dispose();

    /// <summary>
    /// Makes the server answer each /v1/login request with the next token in order, and every other
    /// path with an empty JSON object. The counter lives in the closure and stops at the last
    /// token. With tokens (A, B), the first login gets A, and the second and every later login get
    /// B.
    /// </summary>
    private void AnswerLogins(params string[] tokens)
    {
        var logins = 0;
        _api.Server.Answer = request => request.RequestUri!.AbsolutePath == "/v1/login"
            ? TestApi.Answer(HttpStatusCode.OK, tokens[Math.Min(logins++, tokens.Length - 1)], "text/plain")
            : TestApi.Answer(HttpStatusCode.OK, "{}", "application/json");
    }

    [Fact]
    public async Task LogInAsync_stores_the_session_and_its_token_goes_with_each_call_that_is_not_anonymous()
    {
        var token = TestApi.Token(60, new Claim("name", "jean"), new Claim("role", "admin"), new Claim("role", "updater"));
        AnswerLogins(token);
        var client = _api.NewJwtClient();

        Assert.True(await client.LogInAsync(_api.Calls.Login(_login)));
        await client.RequestAsync(_api.Calls.Admin.Debug.GetCurrentUser());
        await client.RequestAsync(_api.Calls.Update.AvailableApps(true));

        Assert.True(client.IsLoggedIn);
        // Both role claims are joined with a comma, and a claim that the token lacks gives null.
        Assert.Equal("admin,updater", client.GetClaim(new ClaimId("role")));
        Assert.Null(client.GetClaim(new ClaimId("email")));
        // Received holds the requests in order: the login, then the current-user call, then the
        // available-apps call.
        Assert.Equal("""{"login":"jean","password":"secret"}""", _api.Server.Received[0].Body);
        Assert.Equal($"Bearer {token}", _api.Server.Received[1].Request.Headers.Authorization?.ToString());
        // The available-apps call goes out with no Authorization header, which marks it as an
        // anonymous call.
        Assert.Null(_api.Server.Received[2].Request.Headers.Authorization);
    }

    [Fact]
    public async Task A_token_within_five_minutes_of_its_expiry_is_renewed_before_the_next_call()
    {
        var renewed = TestApi.Token(60);
        // The first token expires in four minutes, inside the five-minute window, so the next call
        // first logs in again and receives the sixty-minute token.
        AnswerLogins(TestApi.Token(4), renewed);
        var client = _api.NewJwtClient();
        await client.LogInAsync(_api.Calls.Login(_login));

        await client.RequestAsync(_api.Calls.Admin.Debug.GetCurrentConfig());

        Assert.Equal(["/v1/login", "/v1/login", "/v1/admin/debug/config"], _api.Server.Received.Select(r => r.Request.RequestUri!.AbsolutePath));
        // The renewal resends the same login request, so both login bodies match.
        Assert.Equal(_api.Server.Received[0].Body, _api.Server.Received[1].Body);
        Assert.Equal($"Bearer {renewed}", _api.Server.Received[2].Request.Headers.Authorization?.ToString());
    }

    [Fact]
    public async Task A_refused_login_returns_false_and_is_logged_and_later_calls_go_without_a_token()
    {
        // Every request, the login included, gets a 401 problem response, and its detail text must
        // end up in the error log.
        _api.Server.Answer = _ => TestApi.Answer(HttpStatusCode.Unauthorized, """{"title":"Refusé","detail":"Mot de passe incorrect."}""", "application/problem+json");
        var client = _api.NewJwtClient();

        Assert.False(await client.LogInAsync(_api.Calls.Login(_login)));
        var response = await client.RequestAsync(_api.Calls.Admin.Debug.GetCurrentUser());

        Assert.False(response.IsSuccess);
        // With no session stored, the later call is sent without a bearer header.
        Assert.Null(_api.Server.Received[1].Request.Headers.Authorization);
        Assert.False(client.IsLoggedIn);
        Assert.Null(client.GetClaim(new ClaimId("role")));
        Assert.Contains(_api.Log.Entries, e => e.Level == LogLevel.Error && e.Message.Contains("Mot de passe incorrect."));
    }
}
