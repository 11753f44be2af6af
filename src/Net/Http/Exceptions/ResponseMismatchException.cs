using System;

namespace GallaTor.Net.Http.Exceptions;

/// <summary>
/// Représente une erreur dû à un format de réponse non attendu
/// </summary>
public sealed class ResponseMismatchException : Exception
{
    /// <summary>
    /// Crée un objet de type <see cref="ResponseMismatchException"/>
    /// </summary>
    /// <param name="expectedMimeType">Type MIME attendu par le client Http</param>
    /// <param name="responseMimeType">Type MIME retourné par l'API</param>
    public ResponseMismatchException(string expectedMimeType, string responseMimeType) :
      base($"Le type du contenu de la réponse à la requête HTTP est '{responseMimeType}' alors que le programme attent un type '{expectedMimeType}'.")
    { }
}
