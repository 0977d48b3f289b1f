/*
 * Tests whether a RectTransform shows in a camera by projecting its four world corners into
 * viewport space.
 */
using UnityEngine;

namespace FenriNo.Menu.Utils
{
    public static class ZRectTransformExt
    {
        /// <summary>
        /// Whether any corner of the rect falls inside the camera's viewport.
        /// </summary>
        public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            foreach (var corner in corners)
            {
                var point = camera.WorldToViewportPoint(corner);
                // Viewport x and y run from 0 to 1 across the camera's view; a corner exactly on
                // an edge counts as inside.
                if (point.x >= 0f && point.x <= 1f && point.y >= 0f && point.y <= 1f)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
