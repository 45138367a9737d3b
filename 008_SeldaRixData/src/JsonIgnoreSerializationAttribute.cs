using System;

namespace SeldaRix.Data
{
    /// <summary>
    /// Marks a field or property that the client's JSON serialization leaves out: live presence,
    /// call, conference and message state that is not persisted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnoreSerializationAttribute : Attribute
    {
    }
}
