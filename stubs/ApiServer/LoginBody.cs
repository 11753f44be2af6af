// Stand-in for the web API that the library calls: the body of its login route.
namespace ApiServer;

/// <summary>
/// Contenu de la requête de connexion reçue
/// </summary>
/// <param name="Login">Identifiant de l'utilisateur</param>
/// <param name="Password">Mot de passe de l'utilisateur</param>
public sealed record LoginBody(string? Login, string? Password);
