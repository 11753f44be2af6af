namespace GallaTor.Net.Http;

/// <summary>
/// Appel à l'API portant un contenu envoyé en JSON (POST, PUT...)
/// </summary>
/// <typeparam name="TRequest">Type du contenu de la requête</typeparam>
public sealed class ApiCall<TRequest> : BaseApiCall, IRequestApiCall<TRequest>
{
    /// <summary>
    /// Crée un objet de type <see cref="ApiCall{TRequest}"/>
    /// </summary>
    /// <param name="method">Méthode HTTP de l'appel</param>
    /// <param name="route">Route de l'appel</param>
    /// <param name="version">Version de l'API placée dans la route</param>
    /// <param name="payload">Contenu de la requête</param>
    public ApiCall(HttpMethod method, string route, ApiVersions version, TRequest payload) : base(method, route, version)
    {
        Payload = payload;
    }

    /// <inheritdoc />
    public TRequest Payload { get; }
}
