namespace GallaTor.Domain.Authorization.StrongIds;

/// <summary>
/// Identifiant d'une application
/// </summary>
/// <param name="Value">Valeur de l'identifiant</param>
public readonly record struct ApplicationId(Guid Value)
{
    /// <summary>
    /// Renvoie le Guid seul, tel qu'il est placé dans les adresses
    /// </summary>
    public override string ToString()
    {
        return Value.ToString();
    }
}
