using GallaTor.Extensions;
using System;

namespace GallaTor.Net.Http;

/// <summary>
/// Fonctionnalités d'aide propre aux Endpoint des appels Api
/// </summary>
public static class EndpointHelper
{
    /// <summary>
    /// Vérfie si l'endpoint passé en paramètre est une chaine valide. La chaine ne doit pas débuter par un '/'
    /// </summary>
    /// <param name="e">Classe endpoint à validé</param>
    public static void ThrowIfInvalid(IEndpoint e)
    {
        // A null or empty endpoint is reported against the endpoint holder, not the string itself.
        if (string.IsNullOrEmpty(e.Endpoint))
        {
            throw new ArgumentNullException(nameof(e));
        }

        // A leading '/' makes the endpoint a rooted path, so resolving it against the base address
        // would drop the base address's own path segments.
        if (e.Endpoint.StartsWith('/'))
        {
            throw new ArgumentException(CB_Net_Http.EndpointHelper_ThrowIfInvalid_ArgumentException.ToFormatInvariant(e.Endpoint));
        }
    }
}
