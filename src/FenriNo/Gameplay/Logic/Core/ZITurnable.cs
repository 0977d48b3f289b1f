/*
 * Declares a turn participant with an alive flag and with turn and post-turn steps, each having
 * its own initiative and taking the context by ref.
 */
namespace FenriNo.Gameplay.Logic.Core
{
    public interface ZITurnable
    {
	    int turnInitiative { get; } 

        int postTurnInitiative { get; } 

	    bool isAlive { get; }

        void Turn(ref ZTurnContext context);

	    void PostTurn(ref ZTurnContext context);
    }
}
