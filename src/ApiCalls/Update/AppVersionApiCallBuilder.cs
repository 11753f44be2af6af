/*
 * Builds API calls for application versions under the given route plus "/appversions". Versions
 * can be read by id or as the latest for an application, created from a request body, enabled or
 * disabled through PATCH subpaths, and deleted. Every call targets API version 1.
 */
using GallaTor.Domain.Authorization.StrongIds;
using ApplicationId = GallaTor.Domain.Authorization.StrongIds.ApplicationId;
using GallaTor.Domain.Update.DTOs;
using GallaTor.Domain.Update.StrongIds;
using GallaTor.Net.Http;
using System.Net.Http;

namespace GallaTor.ApiCalls.Update;

public sealed class AppVersionApiCallBuilder : BaseApiCallBuilder
{
    public AppVersionApiCallBuilder(string baseRoute) : base(baseRoute + "/appversions")
    {
    }

    public EmptyApiCall GetById(AppVersionId id)
    {
        var call = NewEmptyCall(HttpMethod.Get, ApiVersions.V1);
        call.AddPath(id.ToString());
        return call;
    }

    public EmptyApiCall GetLatest(ApplicationId applicationId, bool releaseOnly)
    {
        EmptyApiCall call = NewEmptyCall(HttpMethod.Get, ApiVersions.V1);
        call.AddPath(applicationId.ToString());
        // The query key comes from nameof, so it is "releaseOnly", unlike the "isrelease" key used
        // by the update builder's AvailableApps.
        call.AddParam(nameof(releaseOnly), releaseOnly);
        return call;
    }

    public ApiCall<AppVersionRegisterRequest> Create(AppVersionRegisterRequest data)
    {
        // No path segment is added here, so the POST goes to the "/appversions" route itself, with
        // data as its body.
        return NewRequestCall(HttpMethod.Post, ApiVersions.V1, data);
    }

    public EmptyApiCall Enable(AppVersionId id)
    {
        var call = NewEmptyCall(HttpMethod.Patch, ApiVersions.V1);
        call.AddPath($"{id}/enable");
        return call;
    }

    public EmptyApiCall Disable(AppVersionId id)
    {
        var call = NewEmptyCall(HttpMethod.Patch, ApiVersions.V1);
        call.AddPath($"{id}/disable");
        return call;
    }

    public EmptyApiCall DeleteById(AppVersionId id)
    {
        var call = NewEmptyCall(HttpMethod.Delete, ApiVersions.V1);
        call.AddPath(id.ToString());
        return call;
    }
}
