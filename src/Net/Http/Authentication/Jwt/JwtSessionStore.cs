using GallaTor.Domain.Authentication.DTOs;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IdentityModel.Tokens.Jwt;

namespace GallaTor.Net.Http.Authentication.Jwt;

/// <summary>
/// Service permettant de sauvegarder une session d'utilisateur Jwt
/// </summary>
internal sealed class JwtSessionStore
{
    /// <summary>
    /// Endpoint de login
    /// </summary>
    public string LoginEndpoint { get; private set; } = null!;

    /// <summary>
    /// Token de login
    /// </summary>
    public JwtSecurityToken? Token { get; private set; } = null;

    /// <summary>
    /// Requête de login
    /// </summary>
    public LoginRequest? LoginRequest { get; private set; } = null;
    /// <summary>
    /// Détermine si le token a expiré
    /// </summary>
    /// <param name="minutesBeforeExpirationTrigger">Nombre de minutes avant lesquelles le token expire et sera recréé</param>
    /// <returns>True si le token a exprié, false sinon</returns>
    public bool IsTokenExpired(int minutesBeforeExpirationTrigger)
    {
        // No token counts as expired, which forces a login attempt.
        if (Token == null)
        {
            return true;
        }
        // Both sides are compared in local time; with a trigger of 5, a token valid to 10:00 is
        // treated as expired from 09:55.
        var _expires = Token.ValidTo.ToLocalTime();
        return DateTime.Now.AddMinutes(minutesBeforeExpirationTrigger) > _expires;
    }

    /// <summary>
    /// Enregistre les détails de la sesion Jwt pour renouvellement futur et extraction de claims
    /// </summary>
    /// <param name="loginEndpoint">Le Endpoint de login</param>
    /// <param name="loginRequest">La requête de login envoyée</param>
    /// <param name="token">Le token Jwt reçu</param>
    [MemberNotNull(nameof(LoginEndpoint))]
    [MemberNotNull(nameof(Token))]
    [MemberNotNull(nameof(LoginRequest))]
    public void StoreSession(string loginEndpoint, LoginRequest loginRequest, string token)
    {
        LoginEndpoint = loginEndpoint;
        // The token text is parsed without any signature check; an unreadable token makes this
        // throw before the session is updated.
        Token = new JwtSecurityToken(token);
        LoginRequest = loginRequest;
    }

    /// <summary>
    /// Efface les variables de sessions
    /// </summary>
    public void ClearSession()
    {
        LoginEndpoint = string.Empty;
        Token = null;
        LoginRequest = null;
    }
}
