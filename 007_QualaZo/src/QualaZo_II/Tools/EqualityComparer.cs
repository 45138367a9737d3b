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
        /// Hash ignores case, so the delegate must treat values with the same lowercased text as
        /// equal or lookups miss; null obj throws.
        /// </summary>
        public int GetHashCode(T obj)
        {
            return obj.ToString().ToLower().GetHashCode();
        }
    }
}
