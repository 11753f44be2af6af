// Usage: dotnet run --project example -- [base URI] [login] [password]
using GallaTor.ApiCalls;
using GallaTor.Domain.Authentication.DTOs;
using GallaTor.Domain.Update.DTOs;
using GallaTor.Net.Http;
using GallaTor.Net.Http.Authentication.Jwt;
using GallaTor.Net.Http.Config;
using GallaTor.Security;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using System.Text.Json.Nodes;

using ApplicationId = GallaTor.Domain.Authorization.StrongIds.ApplicationId;

// The base URI comes from the first argument, or falls back to a local address. Name is the key
// that ties the named HttpClient registration below to the JwtApiClient.
var info = new HttpClientInfo { Name = "api", BaseUri = args.ElementAtOrDefault(0) ?? "http://127.0.0.1:5080/" };

var services = new ServiceCollection();
// HttpClient's own request logs are filtered to warnings and above, so the console shows mostly
// this program's output and the errors logged by PrintAsync.
services.AddLogging(logging => logging.AddSimpleConsole(options => options.SingleLine = true)
                                    .AddFilter("System.Net.Http.HttpClient", LogLevel.Warning));
// Each client created under this name gets the base address and a
// ProblemDetailsHttpMessageHandler. The tests show that this handler turns a problem+json error
// answer into a ProblemDetailsException.
services.AddHttpClient(info.Name, client => client.BaseAddress = new Uri(info.BaseUri))
        .AddHttpMessageHandler(() => new ProblemDetailsHttpMessageHandler());
services.RegisterJwtApiClient();
services.RegisterGallaTorApiCalls();
using var provider = services.BuildServiceProvider();

var client = provider.GetRequiredService<JwtApiClient>();
// Set this before any request so the client uses the named registration above, which holds the
// base address.
client.HttpClientName = info.Name;
var calls = provider.GetRequiredService<GallaTorApiCallBuilder>();
var logger = provider.GetRequiredService<ILoggerFactory>().CreateLogger("Example");

// CheckHealth gives an empty string for "Healthy", any other status text as it is, and "Api call
// failed !" on a failed status, so empty quotes mean healthy.
Console.WriteLine($"Health: \"{await client.CheckHealth()}\"");

// Missing arguments become empty strings, so the login call is still sent and simply refused by
// the API.
var login = new LoginRequest { Login = args.ElementAtOrDefault(1) ?? string.Empty, Password = args.ElementAtOrDefault(2) ?? string.Empty };
var loggedIn = await client.LogInAsync(calls.Login(login));
Console.WriteLine($"Logged in: {loggedIn}, roles: {client.GetClaim(new ClaimId("role"))}");
// The admin and app-version calls below are not anonymous routes, so the program exits with code 1
// instead of sending them without a token.
if (!loggedIn)
{
    return 1;
}

await PrintAsync(await client.RequestAsync(calls.Admin.Debug.GetCurrentUser()));
await PrintAsync(await client.RequestAsync(calls.Update.Check(new UpdateCheckRequest())));
// The application id is random, so this call only shows the shape of the route, such as
// "v1/update/appversions/{id}?releaseOnly=True".
await PrintAsync(await client.RequestAsync(calls.Update.AppVersions.GetLatest(new ApplicationId(Guid.NewGuid()), true)));
return 0;

// On success the body must be a JSON object, because JSON reading refuses other media types and a
// JSON null. On failure, LogError writes a single Error entry with the method and the absolute
// address.
async Task PrintAsync(ApiResponse response)
{
    if (response.IsSuccess)
    {
        Console.WriteLine((await response.GetContentAsJsonAsync<JsonObject>()).ToJsonString());
    }
    else
    {
        response.LogError(logger);
    }
}
