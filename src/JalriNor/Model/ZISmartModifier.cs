namespace JalriNor.Model {
    /// <summary>
    /// A modifier that changes the value of a smart value of type T.
    /// </summary>
    public interface ZISmartModifier<T> {
        T Apply(T value);
    }
}
