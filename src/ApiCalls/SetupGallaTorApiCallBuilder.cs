using Microsoft.Extensions.DependencyInjection;

namespace GallaTor.ApiCalls;

/// <summary>
/// Registers the call builder for the GallaTor API.
/// </summary>
public static class SetupGallaTorApiCallBuilder
{
    /// <summary>
    /// Registered as a singleton; builders keep only their base routes.
    /// </summary>
    public static IServiceCollection RegisterGallaTorApiCalls(this IServiceCollection services)
    {
        services.AddSingleton<GallaTorApiCallBuilder>();

        return services;
    }
}
