/*
 * Handler for one command type. It receives a getter for the context rather than the context
 * itself.
 */
namespace FenriNo.Gameplay.Logic.Pipeline.Core
{
	using System;

	using FenriNo.Skeleton.Commands;

	public interface ZIGpPipelineHandler<in TCommand>
		where TCommand : ZICommand
	{
		void Handle(TCommand command, Func<ZHandleContext> contextGetter);
	}
}
