namespace GallaTor.Net.Http;

/// <summary>
/// Appel à l'API sans contenu (GET, DELETE, PATCH...)
/// </summary>
public sealed class EmptyApiCall : BaseApiCall
{
    /// <summary>
    /// Crée un objet de type <see cref="EmptyApiCall"/>
    /// </summary>
    /// <param name="method">Méthode HTTP de l'appel</param>
    /// <param name="route">Route de l'appel</param>
    /// <param name="version">Version de l'API placée dans la route</param>
    public EmptyApiCall(HttpMethod method, string route, ApiVersions version = ApiVersions.V1) : base(method, route, version)
    {
    }
}
