using GallaTor.Domain.Update.DTOs;
using GallaTor.Net.Http;
using System.Net.Http;

namespace GallaTor.ApiCalls.Update;

/// <summary>
/// Opérations d'administration sur les mises à jour
/// </summary>
public sealed class UpdateApiCallBuilder : BaseApiCallBuilder
{
    /// <summary>
    /// Routes become "v{0}/update/...".
    /// </summary>
    public UpdateApiCallBuilder(string baseRoute) : base(baseRoute + "/update")
    {
        AppVersions = new(BaseRoute);
        AppFiles = new(BaseRoute);
    }

    /// <summary>
    /// Partie dédiée aux versions d'applications
    /// </summary>
    public AppVersionApiCallBuilder AppVersions { get; init; }

    /// <summary>
    /// Partie dédiée aux téléchargement de fichiers liés aux mises à jour
    /// </summary>
    public AppFileApiCallBuilder AppFiles { get; init; }

    /// <summary>
    /// Check si une version d'application est disponible au téléchargement
    /// </summary>
    public ApiCall<UpdateCheckRequest> Check(UpdateCheckRequest payload)
    {
        // Anonymous, so an update check can run before any login.
        var call = NewRequestCall(HttpMethod.Post, ApiVersions.V1, payload);
        call.AddPath("check");
        call.SetAnonymous();
        return call;
    }

    /// <summary>
    /// Renvoie la liste des mises à jour dans les qui sont disponibles au téléchargement
    /// </summary>
    /// <param name="isRelease">Indique si l'on veut avoir les mises à jour en mode debug ou en mode release</param>
    public EmptyApiCall AvailableApps(bool isRelease)
    {
        // Anonymous GET on the update route itself, with the flag sent as the "isrelease" query
        // parameter.
        var call = NewEmptyCall(HttpMethod.Get, ApiVersions.V1);
        call.AddParam("isrelease", isRelease);
        call.SetAnonymous();
        return call;
    }
}
