using GallaTor.Net.Http.Exceptions;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GallaTor.Net.Http;

/// <summary>
/// <see cref="HttpMessageHandler"/> permettant d'ajouter à une instance du client Http <see cref="HttpClient"/>
/// une gestion agile des erreurs de type <see cref="ProblemDetailsException"/>.
/// <para>
/// Ce <see cref="HttpMessageHandler"/> est notamment utilisé lorsque <see cref="ApiClient.RequestAsync(IApiCall)"/> et <see cref="ApiClient.RequestAsync{TRequest}(IRequestApiCall{TRequest})"/>
/// renvoi un <see cref="HttpRequestException"/> auquel il faut lui associer des information complémentaires.
/// </para>
/// </summary>
public class ProblemDetailsHttpMessageHandler : DelegatingHandler
{
	/// <summary>
	/// Crée un objet de type <see cref="ProblemDetailsHttpMessageHandler"/>
	/// </summary>
	public ProblemDetailsHttpMessageHandler() : base()
	{
	}

	/// <inheritdoc />
	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		var _response = await base.SendAsync(request, cancellationToken);

		// Any status up to 299 is passed through unchanged; only 300 and above are turned into
		// exceptions.
		if ((int)_response.StatusCode <= 299)
		{
			return _response;
		}

		var _mediaType = _response.Content.Headers.ContentType?.MediaType;
		ProblemDetails _details;

		// Only an exact "application/problem+json" media type is read as a problem body; anything
		// else gets a synthetic one.
		if (
			!string.IsNullOrEmpty(_mediaType)
			&& _mediaType == "application/problem+json"
		)
		{
			// The response is always thrown, never returned, so callers see a
			// ProblemDetailsException rather than an error status.
			_details = await _response.Content.ReadFromJsonAsync<ProblemDetails>(cancellationToken: cancellationToken);
			throw new ProblemDetailsException(_details, _response);
		}
		else
		{
			// Instance reads as "METHOD /path", for example "GET /v1/admin/debug/user", with the
			// status and reason phrase from the response.
			_details = new()
			{
				Instance = $"{_response.RequestMessage?.Method} {_response.RequestMessage?.RequestUri?.AbsolutePath}",
				Status = (int)_response.StatusCode,
				Title = _response.ReasonPhrase,
				Detail = "L'API a retourné une code d'erreur dans un format inattendu."
			};
			throw new ProblemDetailsException(_details, _response);
		}
	}
}
