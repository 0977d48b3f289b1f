/*
 * Serializable command that also implements the message interface, carrying a forceFinishLeague
 * flag that defaults to false.
 */
using System;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.League.Common.Profile {

[Serializable]
public class ZCmdLeagueUpdate : ZICommand, ZIMessage {

    public bool forceFinishLeague = false;
}
}
