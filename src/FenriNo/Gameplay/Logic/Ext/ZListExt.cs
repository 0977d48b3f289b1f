using System.Collections.Generic;

namespace FenriNo.Gameplay.Logic.Ext
{
    /// <summary>
    /// List helpers of the gameplay logic: a null item or a null range is skipped, so a module
    /// that has nothing to report can return null.
    /// </summary>
    public static class ZListExt
    {
        public static void AddIfNotNull<T>(this List<T> list, T item) where T : class
        {
            if (item != null)
            {
                list.Add(item);
            }
        }

        public static void AddRangeIfNotNull<T>(this List<T> list, IEnumerable<T> items)
        {
            if (items != null)
            {
                list.AddRange(items);
            }
        }
    }
}
