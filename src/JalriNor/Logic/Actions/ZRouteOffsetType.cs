/*
 * Two route offset modes, Relative and Absolute; Relative is the default value 0.
 */
namespace JalriNor.Logic.Actions {
    public enum ZRouteOffsetType {
        Relative,
        Absolute,
    }
}
