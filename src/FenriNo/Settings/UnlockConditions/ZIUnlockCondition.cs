namespace FenriNo.Settings.UnlockConditions
{
  /// <summary>
  /// What unlocks a slot or location: the kind of condition is its class (reach a level or a
  /// league, watch ads, pay gems …), read by the system that owns the slot.
  /// </summary>
  public interface ZIUnlockCondition
  {
  }
}
