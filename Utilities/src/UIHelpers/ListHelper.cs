using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities.UIHelpers
{
    public class ListHelper
    {
        /// <summary>
        /// Static and shared by every list sorted here, so one column's direction carries over to
        /// any other caller using the same label.
        /// </summary>
        public static bool descending = false;
        public static string currentColumn;
        /// <summary>
        /// list is the list to sort.
        /// Pass column => column.HeaderName as the lambda expression to specify the column to use.
        /// The columnLabel identifies the column being sorted.
        /// Ascending is whether the sort order should be ascending or descending.
        /// </summary>
        public static List<L> SortByColumn<L,C>(IList<L> list,Func<L,C> column, string columnLabel, bool ascending)
        {
            if (list == null) return null;
            // Repeated calls with the same label flip the order; a new label starts from
            // ascending, e.g. ascending, then descending, then ascending again.
            descending = !descending;
            if (currentColumn != columnLabel) descending = !ascending;
            currentColumn = columnLabel;
            if (!descending)
            {
                return list.OrderBy(column).ToList();
            }
            else
            {
                return list.OrderByDescending(column).ToList();
            }
        }

        /// <summary>
        /// Combines the lists specified and returns them as a single list.
        /// </summary>
        public static List<T> ConcatLists<T>(params List<T>[] lists)
        {
            List<T> concatedList = new List<T>();

            concatedList.AddRange(lists[0]);
            for(int i = 1; i < lists.Length; i++)
            {
                concatedList = concatedList.Concat(lists[i]).ToList();
            }

            return concatedList;
        }
    }
}
