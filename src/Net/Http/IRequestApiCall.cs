namespace GallaTor.Net.Http;

/// <summary>
/// Appel à l'API portant un contenu, envoyé en JSON
/// </summary>
/// <typeparam name="TRequest">Type du contenu de la requête</typeparam>
public interface IRequestApiCall<TRequest> : IApiCall
{
    /// <summary>
    /// Contenu de la requête
    /// </summary>
    TRequest Payload { get; }
}
