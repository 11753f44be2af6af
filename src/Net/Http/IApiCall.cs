using System.IdentityModel.Tokens.Jwt;

namespace GallaTor.Net.Http;

/// <summary>
/// Appel à l'API sans contenu : méthode, adresse relative et entêtes propres à l'appel
/// </summary>
public interface IApiCall : IEndpoint
{
    /// <summary>
    /// Méthode HTTP de l'appel
    /// </summary>
    HttpMethod Method { get; }

    /// <summary>
    /// Entêtes propres à l'appel (nom vers valeur), ajoutées au client HTTP à l'envoi
    /// </summary>
    IReadOnlyDictionary<string, string> HttpHeaders { get; }

    /// <summary>
    /// Indique si l'appel se fait sans authentification
    /// </summary>
    bool IsAnonymous { get; }

    /// <summary>
    /// Ajoute l'entête "Authorization: Bearer" portant le token ; un second appel remplace le premier
    /// </summary>
    /// <param name="token">Token JWT de l'utilisateur connecté</param>
    void AddJwtToken(JwtSecurityToken token);
}
