/*
 * Turns a finished game into profile rewards. When a Campaign, Revenge or Explore game ends, it
 * publishes a gold-earning command and then an xp command. Both carry the game's amounts and the
 * "game_result" source. Results from any other mode are dropped.
 */
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.Common.Settings.Profile;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Profile.Commands;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Profile.Core.Provider;
using FenriNo.Profile.Core.Systems;
using FenriNo.Profile.Events;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Store;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Profile.Systems
{
    public class ZProfileSystemGameplay : ZProfileSystemBase<ZProfileData>, ZIEventHandler<ZGpEventGameFinished>
    {
        public ZProfileSystemGameplay(ZIProfileDataProvider<ZProfileData> provider, ZProfileData profileData, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher, ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> commandDispatcher) : 
            base(provider, profileData, eventDispatcher, commandDispatcher)
        {
        }

        protected override void DoAttach()
        {
            // The subscription exists only between attach and detach, so games that finish outside
            // that window earn nothing here.
            _eventDispatcher.RegisterHandler<ZGpEventGameFinished>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZGpEventGameFinished>(this);
        }

        public void Handle(ZGpEventGameFinished message)
        {
            if (message.gameplayModeSettings.type == ZGameplayModeType.Campaign || message.gameplayModeSettings.type == ZGameplayModeType.Revenge || message.gameplayModeSettings.type == ZGameplayModeType.Explore)
            {
				var goldCmd = new ZProfileCmdTryEarnGold
				{
					value = message.gold,
					source = "game_result",
				};

				PublishCommands(goldCmd);

				// ZProfileSystemProgress registers for this command type and may turn the xp into
				// level-up events and a reward command.
				var xpCmd = new ZProfileCmdXpAdd
				{
					value = message.xp,
					source = "game_result",
				};

				PublishCommands(xpCmd);
            }
        }
    }
}
