namespace FenriNo.SettingsExtraction.Common.Util
{
    /// <summary>
    /// Told how far a settings extraction has come, from 0 to 1.
    /// </summary>
    public delegate void ZSettingsProgressHandler(float progress);
}
