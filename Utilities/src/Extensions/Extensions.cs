using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Sum of the selected value over the list; an empty list gives 0.
        /// </summary>
        public static int GetSumOfProperty<T>(this List<T> list, Func<T, int> property)
        {
            return list.Sum(property);
        }

        public static double GetSumOfProperty<T>(this List<T> list, Func<T, double> property)
        {
            return list.Sum(property);
        }

        public static decimal GetSumOfProperty<T>(this List<T> list, Func<T, decimal> property)
        {
            return list.Sum(property);
        }

        /// <summary>
        /// The most recent day (this one included) that falls on startOfWeek, at midnight.
        /// </summary>
        public static DateTime StartOfWeek(this DateTime date, DayOfWeek startOfWeek)
        {
            int diff = (7 + (date.DayOfWeek - startOfWeek)) % 7;
            return date.AddDays(-diff).Date;
        }

        public static bool IsWeekend(this DateTime date)
        {
            return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday;
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Adds every entry of items; an existing key takes the new value.
        /// </summary>
        public static void AddRange<K, V>(this Dictionary<K, V> dictionary, Dictionary<K, V> items)
        {
            foreach (var item in items)
            {
                dictionary[item.Key] = item.Value;
            }
        }
    }
}
