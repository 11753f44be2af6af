namespace GallaTor.Net.Http;

/// <summary>
/// Élément portant l'adresse relative d'un appel à l'API
/// </summary>
public interface IEndpoint
{
    /// <summary>
    /// Adresse relative de l'appel, qui ne doit pas débuter par un '/'
    /// </summary>
    string Endpoint { get; }
}
