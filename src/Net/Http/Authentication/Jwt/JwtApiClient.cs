using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using GallaTor.Domain.Authentication.DTOs;
using GallaTor.Security;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GallaTor.Net.Http.Authentication.Jwt;

/// <summary>
/// <see cref="ApiClient"/> lié à une <see cref="HttpClient"/> intégrant un mécanisme de renouvellement automatique des tokens JWT d'authentification. 
/// <para>
/// <see cref="JwtApiClient"/> peut gérer plusieurs comptes utilisateurs, il suffit d'ouvrir une nouvelle <see cref="JwtApiClient"/>
/// pour chaque utilisateur différents.
/// </para>
/// </summary>
public class JwtApiClient : ApiClient
{
    /// <summary>
    /// A token is renewed once it is within five minutes of its expiry, so a request never leaves
    /// with a token about to lapse.
    /// </summary>
    private const int MINUTES_TOKEN_EXPIRE_TRIGGER = 5;
    private readonly JwtSessionStore _jwtSessionStore;
    /// <summary>
    /// Claims of the same type are joined with commas, so each claim type maps to one string.
    /// </summary>
    private readonly Dictionary<ClaimId, string?> _claims;

    /// <summary>
    /// Constructeur de l'instance
    /// </summary>
    /// <param name="serviceProvider">Resolver de services</param>
    public JwtApiClient(IServiceProvider serviceProvider) : base(serviceProvider)
    {
        _jwtSessionStore = serviceProvider.GetRequiredService<JwtSessionStore>();
        _claims = [];
    }

    /// <summary>
    /// Permet de savoir si l'utilisateur a bien été authentifié avec l'API
    /// </summary>
    public bool IsLoggedIn => _jwtSessionStore.Token is not null;

    /// <summary>
    /// Envoie une requête de login à l'API
    /// </summary>
    /// <param name="call">Requête d'endpoint</param>
    /// <returns>Flag indiquant si l'utilisateur a bien été loggé avec l'API</returns>
    public async Task<bool> LogInAsync(IRequestApiCall<LoginRequest> call)
    {
        return await InternalLogIn(call.Endpoint, call.Payload);
    }

    /// <summary>
    /// Récupère une valeur de Claim associé à l'utilisateur connecté à l'API
    /// </summary>
    /// <param name="claimId">Identifiant de la Claim associé à l'Utilisateur</param>
    /// <returns>La valeur si il y en a une, ou <see langword="null"/> dans le cas contraire</returns>
    public string? GetClaim(ClaimId claimId)
    {
        if (!IsLoggedIn)
        {
            return null;
        }
        if (_claims.TryGetValue(claimId, out string? _value))
        {
            return _value;
        }
        return null;
    }

    /// <inheritdoc />
    protected override void PopulateHeaders(HttpClient httpClient)
    {
        base.PopulateHeaders(httpClient);
    }

    /// <summary>
    /// Runs before every request: anonymous calls get no token, the others get a token renewed when
    /// close to expiry.
    /// </summary>
    private async Task CheckTokenAsync(IApiCall call)
    {
        // L'appel HTTP est anonyme
        if (call.IsAnonymous)
        {
            return;
        }

        // L'utilisateur n'est pas encore connecté ou le token est expiré
        if (_jwtSessionStore.IsTokenExpired(MINUTES_TOKEN_EXPIRE_TRIGGER))
        {
            await RenewToken();
        }

        // Ajout du token d'autorisation dans la requête, s'il y en a un : sans login réussi,
        // l'appel part sans token et l'API le refuse
        if (_jwtSessionStore.Token is not null)
        {
            call.AddJwtToken(_jwtSessionStore.Token);
        }
    }

    private async Task<bool> RenewToken()
    {
        if (!IsLoggedIn)
        {
            return false;
        }
        // The stored login request is replayed against the stored endpoint to get a new token.
        LoginRequest _request = _jwtSessionStore.LoginRequest!;
        if (Logger.IsEnabled(LogLevel.Information))
        {
            Logger.LogInformation("JwtApiClient : Renouvellement automatique {Min} minutes avant expiration du JwtToken pour l'utilisateur {Login}.", MINUTES_TOKEN_EXPIRE_TRIGGER, _request.Login);
        }
        return await InternalLogIn(_jwtSessionStore.LoginEndpoint, _request);
    }

    private async Task<bool> InternalLogIn(string loginEndpoint, LoginRequest loginRequest)
    {
        ApiCall<LoginRequest> _loginCall = new(HttpMethod.Post, loginEndpoint, ApiVersions.V1, loginRequest);
        // The login call is anonymous so that CheckTokenAsync does not try to renew a token while
        // fetching one.
        _loginCall.SetAnonymous();
        ApiResponse _apiResponse = await RequestAsync(_loginCall);

        // Une erreur est survenue dans l'API
        if (!_apiResponse.IsSuccess)
        {
            Logger.LogError("L'authentification auprès de l'API a échouée en raison de l'erreur suivante : {Message}", _apiResponse.ErrorResponse.ErrorMessage);
            return false;
        }

        // Type de reponse en fonction de la méthode Api : string ou entité
        string _jwtToken = _apiResponse.GetContentAsString();
        // Récupère les claims du JWT Token
        _jwtSessionStore.StoreSession(loginEndpoint, loginRequest, _jwtToken);

        // Stocke les claims
        _claims.Clear();
        foreach (var _claim in _jwtSessionStore.Token!.Claims)
        {
            ClaimId _cid = new(_claim.Type);
            // Two "role" claims with values "a" and "b" are stored as "a,b".
            if (_claims.ContainsKey(_cid))
            {
                _claims[_cid] += "," + _claim.Value;
            }
            else
            {
                _claims[_cid] = _claim.Value;
            }
        }

        return true;
    }

    /// <inheritdoc />
    public override async Task<ApiResponse> RequestAsync(IApiCall apiCall)
    {
        ArgumentNullException.ThrowIfNull(apiCall);
        // The token check must come first so the authorization header is set before the base
        // client sends the call.
        await CheckTokenAsync(apiCall);
        return await base.RequestAsync(apiCall);
    }

    /// <inheritdoc />
    public override async Task<ApiResponse> RequestAsync<TRequest>(IRequestApiCall<TRequest> apiCall)
    {
        ArgumentNullException.ThrowIfNull(apiCall);
        await CheckTokenAsync(apiCall);
        return await base.RequestAsync(apiCall);
    }
}
