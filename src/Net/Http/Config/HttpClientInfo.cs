using System.Diagnostics.CodeAnalysis;

namespace GallaTor.Net.Http.Config;

/// <summary>
/// Paramètre d'application Web
/// </summary>
public class HttpClientInfo
{
    /// <summary>
    /// Nom de l'App
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// BaseUri de l'API
    /// </summary>
    public string BaseUri { get; set; } = string.Empty;

    /// <summary>
    /// Préfix de toutes les requêtes (obligatoire sinon l'appel est refusé).
    /// Par exemple pour gallator.v2 il doit s'agit de /v2, pour gallator.v3 il doit s'agit de /v3
    /// </summary>
    public string GlobalPrefix { get; set; } = string.Empty;

    /// <summary>
    /// Identifie l'application lors de l'appel au l'API.
    /// </summary>
    public string UserAgent { get; set; } = string.Empty;
}
