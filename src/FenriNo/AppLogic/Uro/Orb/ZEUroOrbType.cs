namespace FenriNo.AppLogic.Uro.Orb
{
    /// <summary>
    /// The orb slots of the totem, by slot id: slots are numbered in the order they are added, the
    /// chest orb's first.
    /// </summary>
    public enum ZEUroOrbType
    {
        Chest = 0,
        Shield = 1,
        Damage = 2
    }
}
