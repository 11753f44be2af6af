using GallaTor.Net.Http;
using System.Net.Http;

namespace GallaTor.ApiCalls.Admin;

/// <summary>
/// Opération d'administration technique et de débogage via l'Api web
/// </summary>
public sealed class DebugApiCallBuilder : BaseApiCallBuilder
{
    /// <summary>
    /// Routes become "v{0}/admin/debug/...".
    /// </summary>
    public DebugApiCallBuilder(string baseRoute) : base(baseRoute + "/debug")
    {
    }

    /// <summary>
    /// Renvoie des informations pour l'utilisateur actuellement connecté à l'application
    /// </summary>
    public EmptyApiCall GetCurrentUser()
    {
        // Needs an authenticated call, since it is not marked anonymous.
        var call = NewEmptyCall(HttpMethod.Get, ApiVersions.V1);
        call.AddPath("user");
        return call;

    }

    /// <summary>
    /// Renvoie les paramètres de configuration actuellement en cours
    /// </summary>
    public EmptyApiCall GetCurrentConfig()
    {
        // Sent as GET ".../debug/config", not marked anonymous.
        var call = NewEmptyCall(HttpMethod.Get, ApiVersions.V1);
        call.AddPath("config");
        return call;
    }
}
