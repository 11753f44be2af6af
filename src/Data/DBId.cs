namespace GallaTor.Data;

/// <summary>
/// Identifiant d'une base de données
/// </summary>
/// <param name="Value">Valeur de l'identifiant</param>
public readonly record struct DBId(Guid Value)
{
    /// <summary>
    /// Renvoie le Guid seul, tel qu'il est placé dans les adresses
    /// </summary>
    public override string ToString()
    {
        return Value.ToString();
    }
}
