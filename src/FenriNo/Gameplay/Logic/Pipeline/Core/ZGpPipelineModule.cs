/*
 * Base for pipeline modules: Attach stores the owning pipeline, runs DoAttach and only then sets
 * isAttached, so isAttached is still false inside DoAttach; Detach runs DoDetach and clears
 * isAttached but keeps pipiline.
 */
using JalriNor.Skeleton;

namespace FenriNo.Gameplay.Logic.Pipeline.Core
{
    public abstract class ZGpPipelineModule : ZIAttachable<ZGpPipeline>
    {
        protected ZGpPipelineModule()
        {
        }

        public bool isAttached { get; private set; }
        public ZGpPipeline pipiline { get; private set; }
        
        public void Attach(ZGpPipeline holder)
        {
            pipiline = holder;
            DoAttach();
            isAttached = true;
        }
        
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
