/*
 * Checks that the call builder obtained from the service registration gives each route the
 * expected HTTP method, relative endpoint and anonymous flag, and that it keeps the very payload
 * object passed in. Endpoints carry the version number "1" and no leading slash. Ids appear as
 * bare Guids, and query values are written with the invariant culture, so booleans become "True"
 * or "False".
 */
using GallaTor.ApiCalls;
using GallaTor.Data;
using GallaTor.Domain.Authentication.DTOs;
using GallaTor.Domain.Update.DTOs;
using GallaTor.Domain.Update.StrongIds;

using Microsoft.Extensions.DependencyInjection;

using ApplicationId = GallaTor.Domain.Authorization.StrongIds.ApplicationId;

namespace GallaTor.Tests;

public class ApiCallBuilderTests
{
    [Fact]
    public void Builder_gives_method_endpoint_anonymity_and_body_of_each_route()
    {
        // Only the call registrations are needed, since building a call sends nothing.
        using var provider = new ServiceCollection().RegisterGallaTorApiCalls().BuildServiceProvider();
        var builder = provider.GetRequiredService<GallaTorApiCallBuilder>();
        var id = Guid.NewGuid();
        var login = new LoginRequest { Login = "jean", Password = "secret" };
        var check = new UpdateCheckRequest();

        var loginCall = builder.Login(login);
        // The tuple compares all three values in one assertion. Login is anonymous because no
        // token exists before it.
        Assert.Equal((HttpMethod.Post, "v1/login", true), (loginCall.Method, loginCall.Endpoint, loginCall.IsAnonymous));
        Assert.Same(login, loginCall.Payload);

        var user = builder.Admin.Debug.GetCurrentUser();
        Assert.Equal((HttpMethod.Get, "v1/admin/debug/user", false), (user.Method, user.Endpoint, user.IsAnonymous));
        Assert.Equal($"v1/admin/db/cnxinfo/{id}", builder.Admin.ManageDatabases.GetConnectionInfo(new DBId(id)).Endpoint);

        var checkCall = builder.Update.Check(check);
        Assert.Equal((HttpMethod.Post, "v1/update/check", true), (checkCall.Method, checkCall.Endpoint, checkCall.IsAnonymous));
        Assert.Same(check, checkCall.Payload);
        var apps = builder.Update.AvailableApps(true);
        // AddParam writes true with the invariant culture as "True", then escapes the name and the
        // value into the query string.
        Assert.Equal((HttpMethod.Get, "v1/update?isrelease=True", true), (apps.Method, apps.Endpoint, apps.IsAnonymous));

        var latest = builder.Update.AppVersions.GetLatest(new ApplicationId(id), false);
        // The query parameter names differ between routes: "isrelease" here, "releaseOnly" here.
        Assert.Equal($"v1/update/appversions/{id}?releaseOnly=False", latest.Endpoint);
        var disable = builder.Update.AppVersions.Disable(new AppVersionId(id));
        Assert.Equal((HttpMethod.Patch, $"v1/update/appversions/{id}/disable", false), (disable.Method, disable.Endpoint, disable.IsAnonymous));
        Assert.Equal(HttpMethod.Delete, builder.Update.AppVersions.DeleteById(new AppVersionId(id)).Method);
        Assert.Equal($"v1/update/appfiles/{id}", builder.Update.AppFiles.GetById(new AppFileId(id)).Endpoint);
    }
}
