namespace GallaTor.Net.Http;

/// <summary>
/// Versions de l'API ; la valeur est le numéro placé dans la route
/// </summary>
public enum ApiVersions
{
    /// <summary>
    /// Version 1 de l'API
    /// </summary>
    V1 = 1
}
