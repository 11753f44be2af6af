namespace GallaTor.Security;

/// <summary>
/// Identifiant d'une Claim : deux identifiants du même type sont égaux
/// </summary>
/// <param name="Type">Type de la Claim, par exemple "role"</param>
public readonly record struct ClaimId(string Type);
