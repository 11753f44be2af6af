namespace GallaTor.Net.Http;

/// <summary>
/// Base des constructeurs d'appels : chaque appel créé part de la route de base
/// </summary>
public abstract class BaseApiCallBuilder
{
    /// <summary>
    /// Crée un constructeur d'appels sur une route de base
    /// </summary>
    /// <param name="baseRoute">Route de base, par exemple "v{0}/update"</param>
    protected BaseApiCallBuilder(string baseRoute)
    {
        BaseRoute = baseRoute;
    }

    /// <summary>
    /// Route de base des appels créés
    /// </summary>
    protected string BaseRoute { get; }

    /// <summary>
    /// Crée un appel sans contenu sur la route de base
    /// </summary>
    protected EmptyApiCall NewEmptyCall(HttpMethod method, ApiVersions version)
    {
        return new EmptyApiCall(method, BaseRoute, version);
    }

    /// <summary>
    /// Crée un appel portant un contenu sur la route de base
    /// </summary>
    protected ApiCall<TRequest> NewRequestCall<TRequest>(HttpMethod method, ApiVersions version, TRequest payload)
    {
        return new ApiCall<TRequest>(method, BaseRoute, version, payload);
    }
}
