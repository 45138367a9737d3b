// Part of a stand-in for the LumiSoft.Net library (not served by NuGet), written from QualaZo's
// callers: the audio codecs that turn recorded data into 16-bit PCM. A-law is decoded by NAudio;
// GSM 6.10 needs the real library.
using System;
using NAudio.Codecs;

namespace LumiSoft.Net.Media.Codec.Audio
{
    public abstract class AudioCodec
    {
        /// <summary>Returns the decoded audio as 16-bit little-endian PCM.</summary>
        public abstract byte[] Decode(byte[] buffer, int offset, int count);
    }

    /// <summary>G.711 A-law.</summary>
    public class PCMA : AudioCodec
    {
        public override byte[] Decode(byte[] buffer, int offset, int count)
        {
            byte[] pcm = new byte[count * 2];
            for (int i = 0; i < count; i++)
            {
                short sample = ALawDecoder.ALawToLinearSample(buffer[offset + i]);
                pcm[2 * i] = (byte)sample;
                pcm[2 * i + 1] = (byte)(sample >> 8);
            }
            return pcm;
        }
    }

    /// <summary>GSM 6.10: this stand-in has no decoder for it.</summary>
    public class GSM : AudioCodec
    {
        public override byte[] Decode(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("GSM 6.10 decoding needs the real LumiSoft.Net library.");
        }
    }
}
