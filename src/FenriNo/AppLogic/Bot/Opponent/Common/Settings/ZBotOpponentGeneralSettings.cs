/*
 * Serializable holder of attack rows; the constructor starts the list empty so a newly built
 * instance has a usable list.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Bot.Opponent.Common.Settings
{
    [Serializable]
    public class ZBotOpponentGeneralSettings
    {
        public List<ZBotOpponentAttackSettings> attacksSettings;

        public ZBotOpponentGeneralSettings()
        {
            attacksSettings = new List<ZBotOpponentAttackSettings>();
        }
    }
}
