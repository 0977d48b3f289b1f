/*
 * Three route shapes, Linear, Bezier and BrokenLine; Linear is the default value 0.
 */
namespace JalriNor.Logic.Actions {
    public enum ZRouteType {
        Linear, Bezier, BrokenLine
    }
}
