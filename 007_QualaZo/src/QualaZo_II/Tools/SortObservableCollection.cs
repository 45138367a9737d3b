/*
 * Reorders an ObservableCollection in place. Sort builds the new order with LINQ, then moves each
 * element to its target index, so bound views get move notifications rather than a reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

namespace QualaZo.QualaZo_II.Tools
{
    class SortObservableCollection<T> : ObservableCollection<T>
    {
        public void Sort<TResult>(Func<T, TResult> expression, ListSortDirection sortDirection, IComparer<TResult> comparer)
        {
            switch (sortDirection)
            {
                case ListSortDirection.Ascending:
                    Sort(Items.OrderBy(expression, comparer));
                    break;

                case ListSortDirection.Descending:
                    Sort(Items.OrderByDescending(expression, comparer));
                    break;
            }
        }

        public void AddRange(IEnumerable enumerable)
        {
            IEnumerator it = enumerable.GetEnumerator();
            while(it.MoveNext())
            {
                // The cast throws if an element is not a T. Each Add raises its own change
                // notification.
                Add((T)(it.Current));
            }
        }

        private void Sort(IEnumerable<T> items)
        {
            List<T> slist = items.ToList();

            // Items are placed from index 0 upward, and each Move shifts only the unplaced items.
            foreach (T el in slist)
                Move(IndexOf(el), slist.IndexOf(el));
        }
    }
}
