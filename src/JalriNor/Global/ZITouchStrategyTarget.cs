using System.Collections.Generic;

namespace JalriNor.Global {
    /// <summary>
    /// What a touch strategy reads each frame: the touches on the screen in this frame, including
    /// those that ended in it.
    /// </summary>
    public interface ZITouchStrategyTarget {
        List<ZITouch> touches { get; }
    }
}
