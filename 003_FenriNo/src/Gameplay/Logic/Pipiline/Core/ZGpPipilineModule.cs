using JalriNor.Skeleton;

namespace FenriNo.Gameplay.Logic.Pipiline.Core
{
    public abstract class ZGpPipilineModule : ZIAttachable<ZGpPipiline>
    {
        protected ZGpPipilineModule()
        {
        }

        public bool isAttached { get; private set; }
        public ZGpPipiline pipiline { get; private set; }
        
        /// <summary>
        /// The holder is assigned before DoAttach so overrides can already use pipiline; isAttached
        /// turns true only after DoAttach returns.
        /// </summary>
        public void Attach(ZGpPipiline holder)
        {
            pipiline = holder;
            DoAttach();
            isAttached = true;
        }
        
        /// <summary>
        /// pipiline is kept after detaching; only isAttached is reset.
        /// </summary>
        public void Detach()
        {
            DoDetach();
            isAttached = false;
        }

        protected virtual void DoAttach()
        {
        }

        protected virtual void DoDetach()
        {
        }
    }
}
