using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Analytics.Common.Profile
{
    /// <summary>
    /// Command informing about purchase publish to analytics domain.
    /// </summary>
    [Serializable]
    public class ZProfileCmdAnalyticsPurchaseMade : ZProfileCmd
    {
        /// <summary>
        /// Id of purchased product.
        /// </summary>
        public string productId;

        /// <summary>
        /// Duplicates internals of command object.
        /// </summary>
        protected override void DoCloneMembers( ZProfileCmd toObject )
        {
            ZProfileCmdAnalyticsPurchaseMade cmd = toObject as ZProfileCmdAnalyticsPurchaseMade;
            if( null != cmd )
            {
                // A null productId turns into an empty string in the copy, because string.Copy
                // would throw on null.
                cmd.productId = string.IsNullOrEmpty( productId )? string.Empty : string.Copy( productId );
            }
        }
    }
}
