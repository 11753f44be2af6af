namespace GallaTor.Common;

/// <summary>
/// Informations sur le serveur de l'API, lues depuis l'adresse de base du client HTTP
/// </summary>
/// <param name="Host">Nom d'hôte du serveur</param>
/// <param name="Port">Port du serveur</param>
/// <param name="IsSecured">Indique si le serveur est appelé en https</param>
public sealed record ServerInformation(string Host, int Port, bool IsSecured);
