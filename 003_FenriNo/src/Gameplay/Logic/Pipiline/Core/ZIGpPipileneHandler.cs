namespace FenriNo.Gameplay.Logic.Pipiline.Core
{
	using System;

	using FenriNo.Skeleton.Commands;

	/// <summary>
	/// The context is reached through contextGetter at call time, not passed as a value.
	/// </summary>
	public interface ZIGpPipileneHandler<in TCommand>
		where TCommand : ZICommand
	{
		void Handle(TCommand command, Func<ZHandleContext> contextGetter);
	}
}
