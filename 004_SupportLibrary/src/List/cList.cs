/*
 * Small factory helpers for List<T>: empty, single-element and copied lists.
 */
using System.Collections.Generic;

namespace SupportLibrary.List
{
    public static class cList<T>
    {
        static public List<T> CreateList()
        {
            return new List<T>();
        }

        static public List<T> CreateList(T element)
        {
            List<T> list = new List<T>();
            list.Add(element);
            return list;
        }

        /// <summary>
        /// A shallow copy: elements are shared, and TrimExcess sets capacity to the element count.
        /// </summary>
        static public List<T> CopyList(List<T> origin_list)
        {
            List<T> new_list = new List<T>();
            new_list.AddRange(origin_list);
            new_list.TrimExcess();
            return new_list;
        }
    }
}
