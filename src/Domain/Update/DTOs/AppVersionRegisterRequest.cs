namespace GallaTor.Domain.Update.DTOs;

/// <summary>
/// Requête d'enregistrement d'une version d'application
/// </summary>
public sealed class AppVersionRegisterRequest
{
}
