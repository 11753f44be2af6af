using GallaTor.Domain.Primitives;
using System;
using System.Collections.Generic;
using System.Net;

namespace GallaTor.Net.Http;

/// <summary>
/// Erreur survenue à la suite d'une erreur HTTP
/// </summary>
/// <param name="errorMessage">Message d'erreur libre</param>
/// <param name="errors">Liste d'erreur issue de l'API uniquement si <paramref name="errorType"/> est de valeur <see cref="HttpErrorType.Problem"/></param>
/// <param name="errorType">Type d'erreur (HttpStatusCode ou Problem Content-type)</param>
/// <param name="errorStatusCode">Code HTTP de l'erreur survenue</param>
public sealed class HttpErrorResponse(string? errorMessage, List<Erreur>? errors, HttpErrorType errorType, HttpStatusCode? errorStatusCode)
{
    /// <summary>
    /// Message d'erreur libre permettant d'ajouter des informations complétant l'erreur
    /// </summary>
    public string? ErrorMessage { get; init; } = errorMessage;

    /// <summary>
    /// Liste d'erreur issue de l'API survenue pendant l'appel de requête si le <see cref="ErrorType"/> est de valeur <see cref="HttpErrorType.Problem"/>
    /// </summary>
    public List<Erreur>? Errors { get; init; } = errors;

    /// <summary>
    /// Type d'erreur indiquant à l'utilisateur de cette classe le type d'erreur survenue 
    /// lors de l'appel de <see cref="ApiClient.RequestAsync(GallaTor.Net.Http.IApiCall)"/>
    /// ou <see cref="ApiClient.RequestAsync{TRequest}(IRequestApiCall{TRequest})"/>
    /// </summary>
    public HttpErrorType ErrorType { get; init; } = errorType;

    /// <summary>
    /// Code HTTP de l'erreur survenue
    /// </summary>
    public HttpStatusCode? ErrorStatusCode { get; init; } =
       errorType == HttpErrorType.Problem
           ? errorStatusCode ?? throw new InvalidOperationException(CB_Net_Http.HttpErrorResponse_Ctor_InvalidOperation)
           : null;

    /// <summary>
    /// Libellé du type d'erreur
    /// </summary>
    public string LibelleErrorType =>
        ErrorType == HttpErrorType.Problem
            ? $"Problem [StatusCode : {ErrorStatusCode}]"
            : Enum.GetName(ErrorType) ?? "UnkonwnErrorType";
}
