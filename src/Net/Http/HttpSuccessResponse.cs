using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace GallaTor.Net.Http;

/// <summary>
/// Repésente une réponse HTTP de succès (contenu HTTP 2XX)
/// </summary>
public sealed class HttpSuccessResponse
{
	/// <summary>
	/// Crée un objet de type <see cref="HttpSuccessResponse"/>
	/// </summary>
	/// <param name="response">Message de réponse HTTP</param>
	public HttpSuccessResponse(HttpResponseMessage response)
	{
		ArgumentNullException.ThrowIfNull(response);
		// Content is taken by reference, so it stays tied to the response message and is disposed
		// with it.
		Content = response.Content;
		StatusCode = response.StatusCode;
		Headers = response.Headers;
		// Location is null when the response has no Location header.
		Location = response.Headers.Location;
		// Null when the response carries no Content-Type header.
		ContentMediaType = response.Content.Headers.ContentType?.MediaType;
	}

	/// <summary>
	/// Obtient le code de réponse 
	/// </summary>
	public HttpStatusCode StatusCode { get; init; }

	/// <summary>
	/// Obtient les entêtes de la réponse
	/// </summary>
	public HttpResponseHeaders Headers { get; init; }

	/// <summary>
	/// Obtient le contenu de la réponse
	/// </summary>
	public HttpContent Content { get; init; }

	/// <summary>
	/// Obtient le type MIME du contenu de cette réponse
	/// </summary>
	public string? ContentMediaType { get; init; }

	/// <summary>
	/// Obtient l'URI de l'élément nouvellement créé. Ce décode cette URI d'après l'entête
	/// Location de la réponse
	/// </summary>
	public Uri Location { get; init; }
}
