using GallaTor.Domain.Primitives;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace GallaTor.Net.Http.Exceptions;

/// <summary>
/// Une exception de type Problem renvoyée par l'API en cas d'erreur.
/// </summary>
[CLSCompliant(false)]
public sealed class ProblemDetailsException : ApplicationException
{
    /// <summary>
    /// Crée un objet de type <see cref="ProblemDetailsException"/> dont le message est le détail du problème, ou son titre à défaut
    /// </summary>
    /// <param name="details">Informations à propos de l'erreur renvoyée par l'API</param>
    /// <param name="response">Réponse associée à l'erreur</param>
    public ProblemDetailsException(ProblemDetails details, HttpResponseMessage response) : base(details.Detail ?? details.Title)
    {
        Details = details;
        Response = response;
        Errors = PopulateErrors(details);
    }

    /// <summary>
    /// Informations à propos de l'erreur renvoyée par l'API
    /// </summary>
    public ProblemDetails Details { get; init; }

    /// <summary>
    /// Reférence à la réponse associée à l'erreur
    /// </summary>
    public HttpResponseMessage Response { get; init; }

    /// <summary>
    /// Liste des erreurs populé de manière automatique depuis la propriété <see cref="Details"/>
    /// </summary>
    public List<Erreur> Errors { get; init; }

    /// <summary>
    /// Génère un message détaillant toutes les propriétés de la propriété <see cref="Details"/>.
    /// </summary>
    /// <returns>Chaine de caractère détaillant les propriétés</returns>
    public string ToDetailledMessage()
    {
        StringBuilder _sb = new();
        _sb.AppendLine(CultureInfo.InvariantCulture, $"Message : {Details.Detail}");
        // Extensions are written in their own order; the "errors" key is expanded from Errors
        // rather than printed raw.
        foreach (var kvp in Details.Extensions)
        {
            if (kvp.Key == "errors")
            {
                _sb.AppendLine("Errors :");
                // Errors holds the already deserialized list, so this prints one indented line per
                // error.
                foreach (var se in Errors)
                {
                    _sb.AppendLine(CultureInfo.InvariantCulture, $"  {se}");
                }
            }
            else
            {
                _sb.AppendLine(CultureInfo.InvariantCulture, $"{kvp.Key} : {kvp.Value}");
            }
        }
        return _sb.ToString();
    }

    /// <summary>
    /// Returns the first "errors" extension as a list; a missing key, a null value or a null
    /// deserialization all give an empty list.
    /// </summary>
    private static List<Erreur> PopulateErrors(ProblemDetails details)
    {
        foreach (var kvp in details.Extensions)
        {
            if (kvp.Key == "errors")
            {
                return kvp.Value == null
                    ? []
                    : (JsonSerializer.Deserialize<List<Erreur>>(kvp.Value.ToString()!) ?? [])
                ;
            }
        }
        return [];
    }
}
