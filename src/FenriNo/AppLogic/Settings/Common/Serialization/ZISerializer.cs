namespace FenriNo.AppLogic.Settings.Common.Serialization
{
    /// <summary>
    /// Turns objects into bytes and back, for settings files and bundles.
    /// </summary>
    public interface ZISerializer
    {
        byte[] Serialize(object value);

        T Deserialize<T>(byte[] data);
    }
}
