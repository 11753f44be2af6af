using System.Text.Json.Serialization;

namespace GallaTor.Domain.Primitives;

/// <summary>
/// Un élément de la liste "errors" d'un problème renvoyé par l'API
/// </summary>
public sealed class Erreur
{
    /// <summary>
    /// Code de l'erreur
    /// </summary>
    [JsonPropertyName("code")]
    public string? Code { get; init; }

    /// <summary>
    /// Message de l'erreur
    /// </summary>
    [JsonPropertyName("message")]
    public string? Message { get; init; }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"{Code} : {Message}";
    }
}
