/*
 * Declares a serializable profile event type that adds no members of its own.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Tutorial.Common.Profile
{
    [Serializable]
    public class ZProfileEventTutorialStarted : ZProfileEvent
    {
        
    }
}
