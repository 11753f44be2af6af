using GallaTor.Domain.Primitives;

namespace GallaTor.Hosting;

/// <summary>
/// Erreur survenue pendant l'exécution de l'application
/// </summary>
public abstract class RuntimeError
{
    /// <summary>
    /// Crée une erreur d'exécution
    /// </summary>
    /// <param name="title">Titre de l'erreur</param>
    /// <param name="message">Message de l'erreur</param>
    /// <param name="detailledMessage">Message détaillé de l'erreur</param>
    /// <param name="errors">Liste des erreurs associées</param>
    protected RuntimeError(string title, string message, string detailledMessage, List<Erreur> errors)
    {
        Title = title;
        Message = message;
        DetailledMessage = detailledMessage;
        Errors = errors;
    }

    /// <summary>
    /// Titre de l'erreur
    /// </summary>
    public string Title { get; }

    /// <summary>
    /// Message de l'erreur
    /// </summary>
    public string Message { get; }

    /// <summary>
    /// Message détaillé de l'erreur
    /// </summary>
    public string DetailledMessage { get; }

    /// <summary>
    /// Liste des erreurs associées
    /// </summary>
    public List<Erreur> Errors { get; }
}
