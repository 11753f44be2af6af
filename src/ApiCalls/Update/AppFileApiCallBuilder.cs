/*
 * Builds version 1 GET calls for a file, appending "/appfiles" to the given route and then the
 * file id as the next path segment.
 */
using GallaTor.Domain.Update.StrongIds;
using GallaTor.Net.Http;
using System.Net.Http;

namespace GallaTor.ApiCalls.Update;

public sealed class AppFileApiCallBuilder : BaseApiCallBuilder
{
    public AppFileApiCallBuilder(string baseRoute) : base(baseRoute + "/appfiles")
    {
    }

    public EmptyApiCall GetById(AppFileId id)
    {
        var call = NewEmptyCall(HttpMethod.Get, ApiVersions.V1);
        call.AddPath(id.ToString());
        return call;
    }
}
