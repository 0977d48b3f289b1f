/*
 * Contract for looking up a name string from a boss id.
 */
namespace FenriNo.AppLogic.Pve.Common.Settings.Ext
{

    public interface ZIPveBossNameProvider
    {
        string GetName(string bossId);
    }
}
