using Microsoft.Extensions.Logging;

using System.Text.Json;

namespace GallaTor.Logging;

/// <summary>
/// Fonctionnalités d'aide à l'écriture des journaux
/// </summary>
public static class LoggingHelper
{
    /// <summary>
    /// Convertit un objet en JSON, tel qu'il est envoyé à l'API, pour l'écrire dans le journal
    /// </summary>
    /// <param name="logger">Journal dans lequel le texte sera écrit</param>
    /// <param name="payload">Objet à convertir</param>
    /// <returns>Le texte JSON de l'objet</returns>
    public static string ConvertToJsonForLog<T>(ILogger logger, T payload)
    {
        return JsonSerializer.Serialize(payload, JsonSerializerOptions.Web);
    }
}
