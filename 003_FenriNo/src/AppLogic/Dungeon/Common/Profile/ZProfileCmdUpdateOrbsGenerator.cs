using System;
using FenriNo.Profile.Core.Commands;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

/// <summary>
/// Command with no payload. Only its type is used.
/// </summary>
[Serializable]
public class ZProfileCmdUpdateOrbsGenerator : ZProfileCmd {

}

}
