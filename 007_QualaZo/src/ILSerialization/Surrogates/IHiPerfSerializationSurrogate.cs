/*
 * Surrogate contract that writes an object with a BinaryWriter, reads it back from a BinaryReader,
 * and stores an int type handle.
 */
using System;
using System.IO;

namespace ILSerialization.Surrogates
{
    public interface IHiPerfSerializationSurrogate
    {
        void Serialize(BinaryWriter writer, Object graph);

        Object DeSerialize(BinaryReader reader);
        int GetTypeHandle();
        void SetTypeHandle(int h);
    }
}
