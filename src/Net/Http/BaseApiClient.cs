/*
 * Base for API clients that sends calls through IHttpClientFactory and turns the outcome into an
 * ApiResponse. A send validates the call, builds a request against the client's base address,
 * attaches per-call headers then subclass headers from PopulateHeaders, serializes any payload to
 * JSON, logs at Debug, and converts the response or any exception thrown inside the try into a
 * success or error outcome. HttpClientName selects a named client; left empty, the unnamed client
 * is used.
 */
using GallaTor.Common;
using GallaTor.Logging;
using GallaTor.Net.Http;
using GallaTor.Net.Http.Exceptions;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using System;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace GallaTor.Net.Http;

public abstract class BaseApiClient
{
    private readonly IServiceProvider _serviceProvider;

    public BaseApiClient(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
        var factory = serviceProvider.GetRequiredService<ILoggerFactory>();
        Logger = factory.CreateLogger<BaseApiClient>();
        HttpClientName = string.Empty;
    }

    /// <summary>
    /// Read on every client creation, so a change affects later calls; empty selects the unnamed
    /// client.
    /// </summary>
    public string HttpClientName { get; set; }

    public ServerInformation ServerInformation
    {
        get
        {
            // Creates and disposes a fresh client only to read its base address; for example
            // scheme https with port 8443 yields port 8443 and isSecured true.
            using var client = CreateClient();
            if (client.BaseAddress is null)
            {
                throw new InvalidOperationException(CB_Net_Http.BaseApiClient_HttpClient_BaseAddressMissing);
            }
            var host = client.BaseAddress.Host;
            var port = client.BaseAddress.Port;
            var isSecured = client.BaseAddress.Scheme == "https";
            return new ServerInformation(host, port, isSecured);
        }
    }

    protected ILogger Logger { get; }

    protected HttpClient CreateClient(IApiCall apiCall)
    {
        var httpClient = CreateClient();

        // Each call gets a new client from the factory, so headers added to DefaultRequestHeaders
        // here stay with this call only.
        if (apiCall.HttpHeaders.Count > 0)
        {
            foreach (var header in apiCall.HttpHeaders)
            {
                httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
        }

        // Runs after the per-call headers, so subclass headers are added on top of them.
        PopulateHeaders(httpClient);

        return httpClient;
    }

    protected abstract void PopulateHeaders(HttpClient httpClient);

    private HttpClient CreateClient()
    {
        var factory = _serviceProvider.GetRequiredService<IHttpClientFactory>();
        HttpClient client;
        if (string.IsNullOrEmpty(HttpClientName))
        {
            client = factory.CreateClient();
            if (Logger.IsEnabled(LogLevel.Trace))
            {
                Logger.LogTrace("Instanciation d'un client HTTP anonyme avec comme URI de base : {BaseAddress}.", client.BaseAddress);
            }
        }
        else
        {
            client = factory.CreateClient(HttpClientName);
            if (Logger.IsEnabled(LogLevel.Trace))
            {
                Logger.LogTrace("Instanciation d'un client HTTP nommée '{Name}' avec comme URI de base : {BaseAddress}.", HttpClientName, client.BaseAddress);
            }
        }

        return client;
    }

    protected async Task<ApiResponse> SendRequestAsync(IApiCall apiCall)
    {
        ArgumentNullException.ThrowIfNull(apiCall);

        // Runs before the try in InnerSendRequestAsync, so a validation exception reaches the
        // caller instead of becoming an error outcome.
        EndpointHelper.ThrowIfInvalid(apiCall);

        // A null payload means no request body is attached.
        return await InnerSendRequestAsync<object>(apiCall, null);
    }

    protected async Task<ApiResponse> SendRequestAsync<TRequest>(IRequestApiCall<TRequest> apiCall)
    {
        ArgumentNullException.ThrowIfNull(apiCall);

        EndpointHelper.ThrowIfInvalid(apiCall);

        return await InnerSendRequestAsync(apiCall, apiCall.Payload);
    }

    private async Task<ApiResponse> InnerSendRequestAsync<TRequest>(IApiCall apiCall, TRequest? payload)
    {
        // Created before the try so every catch can pass it to the ApiResponse factories, even
        // when no URI has been set yet.
        var request = new HttpRequestMessage()
        {
            Method = apiCall.Method,
        };

        try
        {
            using var httpClient = CreateClient(apiCall);

            if (httpClient.BaseAddress == null)
            {
                throw new InvalidOperationException(CB_Net_Http.BaseApiClient_HttpClient_BaseAddressMissing);
            }

            // Relative resolution follows URI rules: base path /api/ with endpoint healthz gives
            // /api/healthz, but base path /api without a trailing slash gives /healthz.
            var apicallUri = new Uri(httpClient.BaseAddress, apiCall.Endpoint);
            request.RequestUri = apicallUri;

            if (payload is not null)
            {
                request.Content = JsonContent.Create(payload);
            }

            await LogRequestAsync(request, payload);

            var response = await httpClient.SendAsync(request);

            // Non-success status codes throw inside FromSuccessResponse and end in the
            // InvalidOperationException catch below.
            return ApiResponse.FromSuccessResponse(request, response);
        }
        catch (ProblemDetailsException pbEx)
        {
            return ApiResponse.FromProblemDetailsException(request, pbEx);
        }
        catch (InvalidOperationException invalidOpEx)
        {
            return ApiResponse.FromInvalidOperationException(request, invalidOpEx);
        }
        catch (HttpRequestException httpRequestEx)
        {
            return ApiResponse.FromHttpRequestException(request, httpRequestEx);
        }
        catch (TaskCanceledException taskCanceledEx)
        {
            // HttpClient timeouts surface as TaskCanceledException and land here.
            return ApiResponse.FromTaskCanceledException(request, taskCanceledEx);
        }
        catch (Exception ex)
        {
            // This catch-all keeps any failure inside the try from escaping; it becomes an
            // unhandled-exception outcome.
            return ApiResponse.FromUnhandledException(request, ex);
        }
    }

    private async Task LogRequestAsync<TRequest>(HttpRequestMessage request, TRequest payload)
    {
        // Skips the work unless Debug logging is on, since formatting the body may serialize the
        // payload or read the content.
        if (!Logger.IsEnabled(LogLevel.Debug))
        {
            return;
        }

        var content = request.Content;
        var mimeContentType = content?.Headers.ContentType?.MediaType;
        if (payload is null || content is null || string.IsNullOrEmpty(mimeContentType))
        {
            Logger.LogDebug("Client HTTP : Envoi d\'une requête {Method} à l'adresse {Uri}.\nContent : null",
                                request.Method,
                                request.RequestUri);
            return;
        }

        // JSON bodies are logged by serializing the payload object through LoggingHelper rather
        // than reading the content stream; other media types are read as text.
        var contentAsText = mimeContentType == System.Net.Mime.MediaTypeNames.Application.Json
                          ? LoggingHelper.ConvertToJsonForLog(Logger, payload)
                          : await content.ReadAsStringAsync();

        Logger.LogDebug("Client HTTP : Envoi d\'une requête {Method} à l'adresse {Uri}.\nContent : {Contenu}",
                        request.Method,
                        request.RequestUri,
                        contentAsText);
    }
}
