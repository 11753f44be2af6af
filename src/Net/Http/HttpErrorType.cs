namespace GallaTor.Net.Http;

/// <summary>
/// Décrit le type d'erreur 
/// </summary>
public enum HttpErrorType
{
    /// <summary>
    /// Type d'erreur inconnu
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Exception non gérée survenue en plein milieu d'un appel <see cref="ApiClient"/>
    /// </summary>
    UnhandledException,

    /// <summary>
    /// Code d'erreur HTTP indiquant un problème dans la lecture des données
    /// </summary>
    Problem,

    /// <summary>
    /// Exception <see cref="System.InvalidOperationException"/>
    /// </summary>
    InvalidOperationException,

    /// <summary>
    /// Exception <see cref="System.Net.Http.HttpRequestException"/>
    /// </summary>
    HttpRequestException,

    /// <summary>
    /// Exception <see cref="System.Threading.Tasks.TaskCanceledException"/>
    /// </summary>
    TaskCanceledException
}
