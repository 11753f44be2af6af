using GallaTor.Extensions;

using System.Globalization;
using System.IdentityModel.Tokens.Jwt;

namespace GallaTor.Net.Http;

/// <summary>
/// Base commune des appels à l'API : construit l'adresse relative à partir de la route, des segments
/// et des paramètres ajoutés
/// </summary>
public abstract class BaseApiCall : IApiCall
{
    private readonly string _route;
    private readonly List<string> _paths = [];
    private readonly List<KeyValuePair<string, string>> _params = [];
    private readonly Dictionary<string, string> _httpHeaders = [];

    /// <summary>
    /// Crée un appel dont la route reçoit le numéro de version à la place de "{0}"
    /// </summary>
    /// <param name="method">Méthode HTTP de l'appel</param>
    /// <param name="route">Route de l'appel, par exemple "v{0}/admin"</param>
    /// <param name="version">Version de l'API</param>
    protected BaseApiCall(HttpMethod method, string route, ApiVersions version)
    {
        Method = method;
        _route = route.ToFormatInvariant((int)version);
    }

    /// <inheritdoc />
    public HttpMethod Method { get; }

    /// <inheritdoc />
    public IReadOnlyDictionary<string, string> HttpHeaders => _httpHeaders;

    /// <inheritdoc />
    public bool IsAnonymous { get; private set; }

    /// <summary>
    /// La route, chaque segment après un '/', puis les paramètres en chaîne de requête
    /// </summary>
    public string Endpoint
    {
        get
        {
            var endpoint = _route + string.Concat(_paths.Select(p => "/" + p));
            if (_params.Count == 0)
            {
                return endpoint;
            }
            return endpoint + "?" + string.Join('&', _params.Select(p => $"{Uri.EscapeDataString(p.Key)}={Uri.EscapeDataString(p.Value)}"));
        }
    }

    /// <summary>
    /// Marque l'appel comme ne nécessitant pas d'authentification
    /// </summary>
    public void SetAnonymous()
    {
        IsAnonymous = true;
    }

    /// <summary>
    /// Ajoute des segments à la fin de l'adresse
    /// </summary>
    /// <param name="segments">Segments ajoutés dans l'ordre</param>
    public void AddPath(params string[] segments)
    {
        _paths.AddRange(segments);
    }

    /// <summary>
    /// Ajoute un paramètre à la chaîne de requête
    /// </summary>
    /// <param name="name">Nom du paramètre</param>
    /// <param name="value">Valeur du paramètre, écrite avec la culture invariante</param>
    public void AddParam(string name, object value)
    {
        _params.Add(new(name, Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty));
    }

    /// <inheritdoc />
    public void AddJwtToken(JwtSecurityToken token)
    {
        _httpHeaders["Authorization"] = $"Bearer {token.RawData}";
    }
}
