/// <summary>
/// Declares three sizes with implicit values Small 0, Medium 1 and Big 2; reordering the members
/// changes those values.
/// </summary>
public enum ZUiObjectSize
{
    Small,
    Medium,
    Big
}
