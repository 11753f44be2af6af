/*
 * Concrete API client that adds no headers of its own, checks the remote health endpoint, and
 * forwards calls, after a null check, to the base send pipeline, which returns an ApiResponse
 * rather than throwing for transport and HTTP failures.
 */
using GallaTor.Extensions;

using Microsoft.Extensions.Logging;

using System.Diagnostics.CodeAnalysis;

namespace GallaTor.Net.Http;

public class ApiClient : BaseApiClient, IApiRequests
{
    public ApiClient(IServiceProvider serviceProvider) : base(serviceProvider) { }

    /// <summary>
    /// Returns an empty string when healthy, a fixed message when the call fails, and otherwise the
    /// body text; a body that is not plain text makes GetContentAsString throw.
    /// </summary>
    public async Task<string> CheckHealth()
    {
        var healthApi = new EmptyApiCall(HttpMethod.Get, "healthz");
        healthApi.SetAnonymous();
        var apiResponse = await RequestAsync(healthApi);
        if (!apiResponse.IsSuccess)
        {
            return "Api call failed !";
        }
        var healthStatus = apiResponse.GetContentAsString();
        if (healthStatus == "Healthy") // https://learn.microsoft.com/fr-fr/aspnet/core/host-and-deploy/health-checks?source=recommendations&view=aspnetcore-8.0#health-check-response-writer
        {
            return string.Empty;
        }
        return healthStatus;
    }

    protected override void PopulateHeaders(HttpClient httpClient)
    {
    }

    [return: NotNull()]
    public virtual async Task<ApiResponse> RequestAsync(IApiCall apiCall)
    {
        ArgumentNullException.ThrowIfNull(apiCall);

        return await base.SendRequestAsync(apiCall);
    }

    [return: NotNull()]
    public virtual async Task<ApiResponse> RequestAsync<TRequest>(IRequestApiCall<TRequest> apiCall)
    {
        ArgumentNullException.ThrowIfNull(apiCall);

        return await base.SendRequestAsync(apiCall);
    }
}
