/*
 * Keeps a one-to-one pairing between values of two types in two mirrored dictionaries, so each
 * side can be looked up from the other. Add writes a pair to both dictionaries only when neither
 * value is already present, and Remove deletes the pair from both, which keeps the two maps exact
 * inverses. Get returns the type's default when the key is missing.
 */
using System;
using System.Collections.Generic;




namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Class that represents dictionary where Item can be accused with key1, or key2, or both of them
    /// </summary>
    /// <typeparam name="T1">Key1</typeparam>
    /// <typeparam name="T2">Key2</typeparam>
    class OneToOneDictionary<T1, T2>
    {
        private Dictionary<T1, T2> T1toT2Dict = null;
        private Dictionary<T2, T1> T2toT1Dict = null;

        /// <param name="copacity"> expected count of items </param>
        public OneToOneDictionary(uint copacity)
        {
            // The uint capacity is cast to int; a value above int.MaxValue turns negative and the
            // Dictionary constructor throws.
            T1toT2Dict = new Dictionary<T1, T2>((int)copacity);
            T2toT1Dict = new Dictionary<T2, T1>((int)copacity);
        }

        public OneToOneDictionary() : this(10)
        {
        }

        public void Add(T1 obj1, T2 obj2)
        {
            if (!T1toT2Dict.ContainsKey(obj1) && !T2toT1Dict.ContainsKey(obj2))
            {
                T1toT2Dict.Add(obj1, obj2);
                T2toT1Dict.Add(obj2, obj1);
            }
            else
            {
                // Thrown before either dictionary is touched, so a rejected pair leaves both maps
                // unchanged.
                throw new Exception("One of objects is already in collection");
            }
        }

        public T1 Get(T2 obj)
        {
            T1 answer = default(T1);

            if (T2toT1Dict.ContainsKey(obj))
            {
                answer = T2toT1Dict[obj];
            }

            return answer;
        }

        public T2 Get(T1 obj)
        {
            T2 answer = default(T2);

            if (T1toT2Dict.ContainsKey(obj))
            {
                answer = T1toT2Dict[obj];
            }

            return answer;
        }

        public void Remove(T1 obj)
        {
            // The indexer throws KeyNotFoundException for an unknown key before anything is
            // removed.
            T2 tmpObj = T1toT2Dict[obj];

            T1toT2Dict.Remove(obj);
            T2toT1Dict.Remove(tmpObj);
        }

        public void Remove(T2 obj)
        {
            T1 tmpObj = T2toT1Dict[obj];

            T2toT1Dict.Remove(obj);
            T1toT2Dict.Remove(tmpObj);
        }
    }
}
