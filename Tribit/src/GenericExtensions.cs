/*
 * Helpers for splitting a sequence into roughly equal groups and for clamping comparable values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tribit
{
    public static class GenericExtensions
    {
        /// <summary>
        /// Items go to group (position / groupSize), with position counted from 1: 10 items into 3
        /// groups gives groupSize 4 and groups of 3, 4 and 3 items. There are never more groups
        /// than items, and an empty input gives an empty array.
        /// </summary>
        public static IEnumerable<T>[] SplitIntoGroups<T>(this IEnumerable<T> originalList, int groupCount)
        {
            int count = originalList.Count();
            if (count <= 0)
                return new IEnumerable<T>[0];
            groupCount = Math.Min(count, groupCount);
            int groupSize = (count / groupCount) + 1;
            List<T>[] groups = new List<T>[groupCount];
            for(int i = 0; i < groups.Length; i++)
            {
                groups[i] = new List<T>();
            }
            int index = 0;
            foreach(T item in originalList)
            {
                index++;
                groups[index / groupSize].Add(item);
            }
            return groups;
        }
        /// <summary>
        /// Returns min below the range, max above it, else val itself; min is tested first.
        /// </summary>
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }
    }
}
