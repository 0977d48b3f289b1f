/*
 * Profile command that declares no fields, so only its type carries meaning.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapsSealedUpdate : ZProfileCmd
    {
    }
}
