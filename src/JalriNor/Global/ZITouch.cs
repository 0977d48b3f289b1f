using System.Collections.Generic;
using UnityEngine;

namespace JalriNor.Global {
    /// <summary>
    /// One finger on the screen as the input manager follows it from its first frame to its last.
    /// </summary>
    public interface ZITouch {
        ZTouchState touchState { get; }
        Vector2 startPosition { get; }
        Vector2 curPosition { get; set; }
        Vector2 prevPosition { get; }
        Vector2 dPosition { get; }
        float velocity { get; }
        float velocityRaw { get; }
        Vector2 direction { get; }
        Vector2 directionRaw { get; }
        int touchIndex { get; }
        List<Vector2> path { get; }
        float pathLength { get; }
        float duration { get; }
    }
}
