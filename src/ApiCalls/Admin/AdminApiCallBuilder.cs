using GallaTor.Data;
using GallaTor.Net.Http;
using System.Net.Http;

namespace GallaTor.ApiCalls.Admin;

/// <summary>
/// Représente les appels en rapport avec l'administration technique de l'application
/// </summary>
public sealed class AdminApiCallBuilder : BaseApiCallBuilder
{
    /// <summary>
    /// All admin routes are nested under "/admin".
    /// </summary>
    public AdminApiCallBuilder(string baseRoute) : base(baseRoute + "/admin")
    {
        Debug = new(BaseRoute);
        ManageDatabases = new(BaseRoute);
    }

    public DebugApiCallBuilder Debug { get; init; }

    public DatabaseApiCallBuilder ManageDatabases { get; init; }
}
