/*
 * Three touch phases, Begin, Exist and End; Begin is the default value 0.
 */
namespace JalriNor.Global {
    public enum ZTouchState {
        Begin,
        Exist,
        End,
    }
}
