using System.Net.Http;
using System.Threading.Tasks;

namespace GallaTor.Net.Http;

/// <summary>
/// Regroupe les fonctionnalités de base pour effectuer des requêtes Http sur une API
/// </summary>
public interface IApiRequests
{
    /// <summary>
    /// Vérifie si le site Web fonctionne bien
    /// </summary>
    /// <returns>Chaîne de caractère de réponse</returns>
    /// <exception cref="HttpRequestException">La requête sur l'API a échouée</exception>
    Task<string> CheckHealth();

    /// <summary>
    /// Tente d'envoyer une requête de type GET, DELETE, PATCH à l'API
    /// </summary>
    /// <param name="apiCall">Information de la requête à effectuer</param>
    /// <returns>Une instance de <see cref="ApiResponse"/>, qui contient soit un réponse de succès de l'API <see cref="HttpSuccessResponse"/>, soit une réponse en erreur <see cref="HttpErrorResponse"/></returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="apiCall"/> est null</exception>
    Task<ApiResponse> RequestAsync(IApiCall apiCall);

    /// <summary>
    /// Tente d'envoyer une requête de type POST ou PUT à l'API
    /// </summary>
    /// <typeparam name="TRequest">Type dont l'instance sera sérialiser en body de la requête sortante</typeparam>
    /// <param name="apiCall">Information de la requête à effectuer</param>
    /// <returns>Une instance de <see cref="ApiResponse"/>, qui contient soit un réponse de succès de l'API <see cref="HttpSuccessResponse"/>, soit une réponse en erreur <see cref="HttpErrorResponse"/></returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="apiCall"/> est null</exception>
    Task<ApiResponse> RequestAsync<TRequest>(IRequestApiCall<TRequest> apiCall);
}
