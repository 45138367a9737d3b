using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace ILSerialization.Surrogates
{
    #region DefaultSurrogate

    // this guy acts a bridge between our serializer and the .NET binary formatter, for custom objects that aren't handled by a surrogate
    public sealed class DefaultSurrogate : IHiPerfSerializationSurrogate
    {
        /// <summary>
        /// The handle stays -1 until SetTypeHandle assigns one.
        /// </summary>
        public int GetTypeHandle() { return _typeHandle; }
        public void SetTypeHandle(int h) { _typeHandle = h; }

        int _typeHandle = -1;
        /// <summary>
        /// Reads and writes go straight to the underlying stream, bypassing the reader and writer
        /// themselves.
        /// </summary>
        public void Serialize(BinaryWriter writer, object graph)
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(writer.BaseStream, graph);
        }

        public object DeSerialize(System.IO.BinaryReader reader)
        {
            BinaryFormatter bf = new BinaryFormatter();
            return bf.Deserialize(reader.BaseStream);
        }
    }

    #endregion // DefaultSurrogate
}
