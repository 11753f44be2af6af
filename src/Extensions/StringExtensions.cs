using System.Globalization;

namespace GallaTor.Extensions;

/// <summary>
/// Méthodes d'extension des chaînes de caractères
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Formate la chaîne avec la culture invariante
    /// </summary>
    /// <param name="format">Chaîne de format</param>
    /// <param name="args">Valeurs à placer dans la chaîne</param>
    /// <returns>La chaîne formatée</returns>
    public static string ToFormatInvariant(this string format, params object?[] args)
    {
        return string.Format(CultureInfo.InvariantCulture, format, args);
    }
}
