using GallaTor.ApiCalls.Admin;
using GallaTor.Domain.Authentication.DTOs;
using GallaTor.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http;

namespace GallaTor.ApiCalls;

/// <summary>
/// Constructeur d'appels Http de l'Api GallaTor
/// </summary>
public class GallaTorApiCallBuilder : BaseApiCallBuilder
{
    /// <summary>
    /// Cree un objet de type <see cref="GallaTorApiCallBuilder"/>
    /// </summary>
    public GallaTorApiCallBuilder() : this("v{0}")
    {
    }

    /// <summary>
    /// Cree un objet de type <see cref="GallaTorApiCallBuilder"/>
    /// </summary>
    protected GallaTorApiCallBuilder(string baseRoute) : base (baseRoute)
    {
        // Child builders get the already computed base route, so their routes start with "v{0}".
        Admin = new(BaseRoute);
        Update = new(BaseRoute);
    }

    /// <summary>
    /// Opérations de gestion admnistrative
    /// </summary>
    public AdminApiCallBuilder Admin { get; init; }

    /// <summary>
    /// Calls for the "/update" routes.
    /// </summary>
    public GallaTor.ApiCalls.Update.UpdateApiCallBuilder Update { get; init; }

    /// <summary>
    /// Login
    /// </summary>
    /// <param name="data">Données de connexion</param>
    public ApiCall<LoginRequest> Login(LoginRequest data)
    {
        // Login is posted to "v{0}/login" and is anonymous, because no token exists yet.
        var _call = NewRequestCall(HttpMethod.Post, ApiVersions.V1, data);
        _call.AddPath("login");
        _call.SetAnonymous();
        return _call;
    }
}
