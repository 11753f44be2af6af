using GallaTor.Data;
using GallaTor.Net.Http;
using System.Net.Http;

namespace GallaTor.ApiCalls.Admin;

/// <summary>
/// Opération de gestion de base de donnée au travers l'API
/// </summary>
public sealed class DatabaseApiCallBuilder : BaseApiCallBuilder
{
    /// <summary>
    /// Routes become "v{0}/admin/db/...".
    /// </summary>
    public DatabaseApiCallBuilder(string baseRoute) : base(baseRoute + "/db")
    {
    }

    /// <summary>
    /// Renvoie les propriété de connexion d'une BDD
    /// </summary>
    /// <param name="dBId">Identifiant de la BDD dont il faut récupérer les propriétés de connection</param>
    /// <returns>Renvoie à l'utilisateur les paramètres en lecture seule</returns>
    public EmptyApiCall GetConnectionInfo(DBId dBId)
    {
        // A GET with no body, sent as ".../db/cnxinfo/{id}" using the id's string form.
        var call = NewEmptyCall(HttpMethod.Get, ApiVersions.V1);
        call.AddPath("cnxinfo", dBId.ToString());
        return call;
    }
}
