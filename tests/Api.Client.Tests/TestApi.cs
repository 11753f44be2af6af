/*
 * Builds a service provider set up the way the library is used. It has a named HttpClient whose
 * primary handler is the FakeApiHandler, and a RecordingLogger as the log provider. Tests reach
 * the fake server through Server and the recorded logs through Log. They get call definitions
 * through Calls, and clients through Client or NewJwtClient.
 */
using GallaTor.ApiCalls;
using GallaTor.Net.Http;
using GallaTor.Net.Http.Authentication.Jwt;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Text;

namespace GallaTor.Tests;

/// <summary>
/// Assemble la bibliothèque comme l'exemple du README, avec <see cref="FakeApiHandler"/> comme serveur.
/// </summary>
public sealed class TestApi : IDisposable
{
    public const string ClientName = "api";

    public TestApi(string? baseAddress = "http://api.test/")
    {
        var services = new ServiceCollection();
        // Log is set by its property initializer before this body runs, so it is not null here.
        // The Debug minimum level lets Debug entries and above reach the recorder.
        services.AddLogging(logging => logging.SetMinimumLevel(LogLevel.Debug).AddProvider(Log));
        // Requests pass through ProblemDetailsHttpMessageHandler and then reach Server in place of
        // the network. Passing a null base address leaves BaseAddress unset.
        services.AddHttpClient(ClientName, client => client.BaseAddress = baseAddress is null ? null : new Uri(baseAddress))
                .AddHttpMessageHandler(() => new ProblemDetailsHttpMessageHandler())
                .ConfigurePrimaryHttpMessageHandler(() => Server);
        services.RegisterJwtApiClient();
        services.RegisterGallaTorApiCalls();
        Provider = services.BuildServiceProvider();
        Calls = Provider.GetRequiredService<GallaTorApiCallBuilder>();
        Client = new ApiClient(Provider) { HttpClientName = ClientName };
    }

    public FakeApiHandler Server { get; } = new();

    public RecordingLogger Log { get; } = new();

    public ServiceProvider Provider { get; }

    public GallaTorApiCallBuilder Calls { get; }

    public ApiClient Client { get; }

    /// <summary>
    /// Takes the JwtApiClient from the container, then points it at the named client configured
    /// above so that its requests reach the fake server.
    /// </summary>
    public JwtApiClient NewJwtClient()
    {
        var client = Provider.GetRequiredService<JwtApiClient>();
        client.HttpClientName = ClientName;
        return client;
    }

    /// <summary>
    /// Builds a response whose body is the given text, encoded in UTF-8 with the given media type.
    /// </summary>
    public static HttpResponseMessage Answer(HttpStatusCode status, string content, string mediaType) =>
        new(status) { Content = new StringContent(content, Encoding.UTF8, mediaType) };

    /// <summary>
    /// Un JWT non signé qui expire dans <paramref name="minutes"/> minutes.
    /// </summary>
    public static string Token(double minutes, params Claim[] claims) =>
        new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: claims, expires: DateTime.UtcNow.AddMinutes(minutes)));

    /// <summary>
    /// Disposing the provider also disposes the disposable services it created.
    /// </summary>
    public void Dispose() => Provider.Dispose();
}
