/*
 * Float form of ZISmartModifier, adding a settable factor and a read-only
 * ZSmartFloat.ModifierType.
 */
namespace JalriNor.Model {
    public interface ZISmartFloatModifier : ZISmartModifier<float> {
        float factor { get; set; }
        ZSmartFloat.ModifierType modifierType { get; }
    }
}
