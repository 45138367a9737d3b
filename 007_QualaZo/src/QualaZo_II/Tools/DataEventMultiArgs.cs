/*
 * Event argument types carrying two to six typed values, exposed as Data1 through Data6 and fixed
 * at construction because the setters are private. The two- and three-value types derive directly
 * from EventArgs. The four-, five- and six-value types each extend the next smaller one and store
 * only their last value, so a six-value instance can be passed where the three-, four- or
 * five-value type with the same leading type arguments is expected.
 */
using System;

namespace QualaZo.QualaZo_II.Tools
{
    public class DataEventMultiArgs<T1,T2> : EventArgs
    {
        public T1 Data1 { get; private set; }
        public T2 Data2 { get; private set; }

        public DataEventMultiArgs(T1 data1, T2 data2)
        {
            Data1 = data1;
            Data2 = data2;
        }
    }

    /// <summary>
    /// Not derived from the two-value type, so a handler expecting two values cannot receive this
    /// one.
    /// </summary>
    public class DataEventMultiArgs<T1, T2, T3> : EventArgs
    {
        public T1 Data1 { get; private set; }
        public T2 Data2 { get; private set; }
        public T3 Data3 { get; private set; }

        public DataEventMultiArgs(T1 data1, T2 data2, T3 data3)
        {
            Data1 = data1;
            Data2 = data2;
            Data3 = data3;
        }
    }

    public class DataEventMultiArgs<T1, T2, T3, T4> : DataEventMultiArgs<T1, T2, T3>
    {
        public T4 Data4 { get; private set; }

        public DataEventMultiArgs(T1 data1, T2 data2, T3 data3, T4 data4)
            : base(data1, data2, data3)
        {
            Data4 = data4;
        }
    }

    public class DataEventMultiArgs<T1, T2, T3, T4, T5> : DataEventMultiArgs<T1, T2, T3, T4>
    {
        public T5 Data5 { get; private set; }

        public DataEventMultiArgs(T1 data1, T2 data2, T3 data3, T4 data4, T5 data5)
            : base(data1, data2, data3, data4)
        {
            Data5 = data5;
        }
    }

    public class DataEventMultiArgs<T1, T2, T3, T4, T5, T6> : DataEventMultiArgs<T1, T2, T3, T4, T5>
    {
        public T6 Data6 { get; private set; }

        public DataEventMultiArgs(T1 data1, T2 data2, T3 data3, T4 data4, T5 data5, T6 data6)
            : base(data1, data2, data3, data4, data5)
        {
            Data6 = data6;
        }
    }

    

  

   
}
