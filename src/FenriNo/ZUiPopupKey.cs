/*
 * Holds the popup keys as string constants, each value being the constant's name in snake case, as
 * shopPopup is "shop_popup". Being const, the values are compiled into every assembly that reads
 * them, so changing one needs those assemblies rebuilt.
 */
namespace FenriNo
{
	/// <summary>
	/// Keys of the popups that the code names by constant; each is a popup key of the view list.
	/// </summary>
	public static class ZUiPopupKey
	{
		/// <summary>
		/// The constants are listed in alphabetical order of their names.
		/// </summary>
		public const string chestActionPopup = "chest_action_popup";
		public const string chestRewardPopup = "chest_reward_popup";
		public const string dialogPopup = "dialog_popup";
		public const string enterNamePopup = "enter_name_popup";
		public const string helpPopup = "help_popup";
		public const string hintPopup = "hint_popup";
		public const string leagueFinishPopup = "league_finish_popup";
		public const string leagueNewRankPopup = "league_new_rank_popup";
		public const string leaguePromotionPopup = "league_promotion_popup";
		public const string levelUpPopup = "level_up_popup";
		public const string loadingPopup = "loading_popup";
		public const string messageBoxPopup = "message_box_popup";
		public const string offerPopup = "offer_popup";
		public const string shopPopup = "shop_popup";
		public const string splashPopup = "splash_popup";
		public const string tutorialTooltipPopup = "tutorial_tooltip_popup";
		public const string upgradePopup = "upgrade_popup";
	}
}
