/*
 * Lookup contract: GetTrait returns a ZSmartFloat for a string trait key.
 */
using JalriNor.Global;
using JalriNor.Model;

namespace JalriNor.Logic {
    public interface ZITraitKeeper {
        ZSmartFloat GetTrait(string traitKey);
    }
}
