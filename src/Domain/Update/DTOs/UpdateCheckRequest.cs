namespace GallaTor.Domain.Update.DTOs;

/// <summary>
/// Requête de vérification de la disponibilité d'une mise à jour
/// </summary>
public sealed class UpdateCheckRequest
{
}
