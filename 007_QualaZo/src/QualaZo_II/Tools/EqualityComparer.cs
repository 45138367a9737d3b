using System;
using System.Collections.Generic;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Wraps a delegate as an equality comparer for LINQ and collections.
    /// </summary>
    class EqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _comparer;

        public EqualityComparer(Func<T, T, bool> comparer)
        {
            if (comparer == null)
                throw new ArgumentNullException("comparer");

            _comparer = comparer;
        }

        public bool Equals(T x, T y)
        {
            return _comparer(x, y);
        }

        /// <summary>
        /// The delegate alone decides equality, so every value gets the same hash and the delegate
        /// is asked for each pair.
        /// </summary>
        public int GetHashCode(T obj)
        {
            return 0;
        }
    }
}
