using FenriNo.Skeleton.Messages;

namespace FenriNo.Skeleton.Commands
{
	/// <summary>
	/// Handler of commands of type TCommand.
	/// </summary>
	public interface ZICommandHandler<in TCommand> : ZIMessageHandler<TCommand>
	{
	}
}
