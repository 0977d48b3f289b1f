/*
 * Serializable profile command with no fields; only its type distinguishes it.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {
[Serializable]
public class ZProfileCmdDevastateGoldGenerator : ZProfileCmd {
    
}

}
