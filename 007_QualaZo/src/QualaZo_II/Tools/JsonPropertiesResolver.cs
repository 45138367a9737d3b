using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SeldaRix.Data;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Leaves out of the saved JSON every field and property marked [JsonIgnoreSerialization]
    /// (live presence, call and message state).
    /// </summary>
    class JsonPropertiesResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            if (member.IsDefined(typeof(JsonIgnoreSerializationAttribute), true))
            {
                property.Ignored = true;
            }
            return property;
        }
    }
}
