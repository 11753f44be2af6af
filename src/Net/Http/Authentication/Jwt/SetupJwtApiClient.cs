using Microsoft.Extensions.DependencyInjection;

namespace GallaTor.Net.Http.Authentication.Jwt;

/// <summary>
/// Permet le champ d'utilisation des <see cref="JwtApiClient"/> via une <see cref="IServiceCollection"/>
/// </summary>
public static class SetupJwtApiClient
{
    /// <summary>
    /// Installe les services <see cref="JwtApiClient"/> utile pour la création de client Api connecté en JWT
    /// </summary>
    /// <param name="services">félégation des services</param>
    /// <returns>félégation des services</returns>
    public static IServiceCollection RegisterJwtApiClient(this IServiceCollection services)
    {
        // The session store is a singleton, so every JwtApiClient built from this container shares
        // the same session.
        services.AddSingleton<JwtSessionStore>();

        // A new client is created on each resolution.
        services.AddTransient<JwtApiClient>();

        return services;
    }
}
