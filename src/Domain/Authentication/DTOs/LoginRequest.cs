namespace GallaTor.Domain.Authentication.DTOs;

/// <summary>
/// Requête de connexion à l'API
/// </summary>
public sealed class LoginRequest
{
    /// <summary>
    /// Identifiant de l'utilisateur
    /// </summary>
    public string Login { get; init; } = string.Empty;

    /// <summary>
    /// Mot de passe de l'utilisateur
    /// </summary>
    public string Password { get; init; } = string.Empty;
}
