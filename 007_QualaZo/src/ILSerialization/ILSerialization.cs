using System;

namespace ILSerialization
{
    /// <summary>
    /// Serialization Attribute that can be applied to fields
    /// that should not be serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IgnoreMember : Attribute
    {
    }


    /// <summary>
    /// Assembly-level marker attribute for high-performance serialization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class HiPerfTraceAssembly : Attribute
    {
    }

    /// <summary>
    /// Class-level marker attribute for high-performance serialization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class HiPerfSerializable : Attribute
    {
    }
}
