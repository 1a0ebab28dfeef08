/// <summary>
/// The twist modifiers of the Cerberus minigame; CerberusModifiers switches between them.
/// </summary>
public enum Modifiers
{
    None,
    TwoRows,
    BigFire
}
