using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QualaZo.Properties
{
    /// <summary>
    /// One XmlSerializer per settings type, made on first use (each new XmlSerializer builds a
    /// serialization assembly).
    /// </summary>
    internal static class SettingsXmlSerializerCache
    {
        private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

        public static XmlSerializer Create(Type type)
        {
            lock (serializers)
            {
                XmlSerializer serializer;
                if (!serializers.TryGetValue(type, out serializer))
                {
                    serializer = new XmlSerializer(type);
                    serializers.Add(type, serializer);
                }
                return serializer;
            }
        }
    }
}
