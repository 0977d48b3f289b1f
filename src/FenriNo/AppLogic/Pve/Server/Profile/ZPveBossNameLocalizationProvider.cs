/*
 * Resolves a boss display name by building the key "pve_boss_name_" plus the boss id and looking
 * it up in localization, e.g. "golem" gives the key "pve_boss_name_golem".
 */
using JalriNor.Localization;

namespace FenriNo.AppLogic.Pve.Server.Profile
{
    public class ZPveBossNameLocalizationProvider : Common.Settings.Ext.ZIPveBossNameProvider
    {
        public string GetName(string bossId)
        {
            return ZLocalization.String(GetLocalizationKey(bossId));
        }

        private string GetLocalizationKey(string bossId)
        {
            return string.Format("pve_boss_name_{0}", bossId);
        }
    }
}
