namespace FenriNo.AppLogic.Tutorial.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of the tutorial (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// exit_appears, portal_appears, tutorial_character_appears, tutorial_finish,
	/// tutorial_hit_received, tutorial_start, tutorial_step_finish, tutorial_step_start,
	/// tutorial_swipe_made
	/// </summary>
	public class ZAnalyticsEventTutorial
	{
	}
}
