using System.Collections.Generic;

namespace FenriNo.Common.Utils
{
    public static class ZListExt
    {
        /// <summary>
        /// The item that follows the given one; the last item (or one not in the list) is its own
        /// next.
        /// </summary>
        public static T NextOf<T>(this List<T> list, T item)
        {
            int index = list.IndexOf(item);
            return index >= 0 && index + 1 < list.Count ? list[index + 1] : item;
        }
    }
}
