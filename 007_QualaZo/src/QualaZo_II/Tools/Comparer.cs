/*
 * Adapts a comparison delegate to IComparer<T>, so APIs such as OrderBy can take a lambda.
 */
using System;
using System.Collections.Generic;

namespace QualaZo.QualaZo_II.Tools
{
    class Comparer<T> : IComparer<T>
    {
        private readonly Func<T, T, int> _comparer;

        public Comparer(Func<T, T, int> comparer)
        {
            // Fails at construction rather than at the first Compare.
            if (comparer == null)
                throw new ArgumentNullException("comparer");

            _comparer = comparer;
        }

        public int Compare(T x, T y)
        {
            return _comparer(x, y);
        }
    }
}
