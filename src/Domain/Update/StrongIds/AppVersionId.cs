namespace GallaTor.Domain.Update.StrongIds;

/// <summary>
/// Identifiant d'une version d'application
/// </summary>
/// <param name="Value">Valeur de l'identifiant</param>
public readonly record struct AppVersionId(Guid Value)
{
    /// <summary>
    /// Renvoie le Guid seul, tel qu'il est placé dans les adresses
    /// </summary>
    public override string ToString()
    {
        return Value.ToString();
    }
}
