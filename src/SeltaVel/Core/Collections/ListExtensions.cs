using System.Collections.Generic;

namespace SeltaVel.Core.Collections
{
    public static class ListExtensions
    {
        /// <summary>
        /// Adds default items or removes items from the end until the list holds count items.
        /// </summary>
        public static void Resize<T>(this List<T> list, int count)
        {
            if (list.Count > count)
            {
                list.RemoveRange(count, list.Count - count);
            }
            while (list.Count < count)
            {
                list.Add(default(T));
            }
        }
    }
}
