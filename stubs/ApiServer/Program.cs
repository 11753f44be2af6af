// Stand-in for the web API that the library calls: it answers the calls that the library and its
// builders send (health, login with a JWT, and the v1 routes, which it echoes back), and nothing else.
using ApiServer;

using Microsoft.IdentityModel.Tokens;

using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;

var app = WebApplication.CreateBuilder(args).Build();
var account = app.Configuration.GetSection("Account");
var key = new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32));
var tokens = new JwtSecurityTokenHandler { MapInboundClaims = false };
var validation = new TokenValidationParameters
{
    IssuerSigningKey = key,
    ValidateIssuer = false,
    ValidateAudience = false,
    ClockSkew = TimeSpan.Zero
};
// The calls that the builders mark anonymous.
string[] anonymous = ["POST /v1/update/check", "GET /v1/update"];

app.MapGet("/healthz", () => Results.Text("Healthy"));

app.MapPost("/v1/login", (LoginBody body) =>
{
    if (body.Login != account["Login"] || body.Password != account["Password"])
    {
        return Unauthorized("Authentification refusée", "Le login ou le mot de passe est incorrect.", "login.refused");
    }
    var claims = new List<Claim> { new("name", body.Login!) };
    claims.AddRange(account.GetSection("Roles").Get<string[]>()?.Select(role => new Claim("role", role)) ?? []);
    var token = new JwtSecurityToken(claims: claims,
                                     expires: DateTime.UtcNow.AddMinutes(account.GetValue<int>("TokenMinutes")),
                                     signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
    return Results.Text(tokens.WriteToken(token));
});

app.Map("/v1/{**path}", async (HttpContext context) =>
{
    var request = context.Request;
    string? user = null;
    if (!anonymous.Contains($"{request.Method} {request.Path}"))
    {
        var authorization = request.Headers.Authorization.ToString();
        if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal))
        {
            return Unauthorized("Authentification requise", "L'appel doit porter un token Bearer.", "token.missing");
        }
        try
        {
            user = tokens.ValidateToken(authorization["Bearer ".Length..], validation, out _).FindFirst("name")?.Value;
        }
        catch (Exception ex)
        {
            return Unauthorized("Token refusé", ex.Message, "token.invalid");
        }
    }
    using var reader = new StreamReader(request.Body);
    var body = await reader.ReadToEndAsync();
    return Results.Json(new { method = request.Method, path = request.Path.Value, query = request.QueryString.Value, user, body });
});

app.Run();

static IResult Unauthorized(string title, string detail, string code) =>
    Results.Problem(title: title,
                    detail: detail,
                    statusCode: StatusCodes.Status401Unauthorized,
                    extensions: new Dictionary<string, object?> { ["errors"] = new[] { new { code, message = detail } } });
