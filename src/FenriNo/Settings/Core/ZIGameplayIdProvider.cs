/*
 * Source of new ZGameplayId values.
 */
namespace FenriNo.Settings.Core
{
	using Common.Settings.Gameplay;

	public interface ZIGameplayIdProvider
	{
		ZGameplayId GetNewId();
	}
}
