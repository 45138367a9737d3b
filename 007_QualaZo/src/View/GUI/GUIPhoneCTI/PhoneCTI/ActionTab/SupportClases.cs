/*
 * RequestState bundles the read buffer and the request, response and stream objects of one
 * asynchronous web request. WaveFileHeader derives playing time from a byte count and a PCM
 * format, where the byte rate is sampleRate * channels * bitsPerSample / 8 in integer arithmetic.
 */
using System;
using System.IO;
using System.Net;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
  /// <summary>
  /// Represents the state of asynchronous WebClient request.
  /// </summary>
  public class RequestState
  {
    public const int BUFFER_SIZE = 260;
    public const int FRAME_SIZE = 64;
    public byte[] BufferRead;
    public WebRequest Request;
    public Stream ResponseStream;
    public WebResponse Response;

    /// <summary>
    /// Initialize a new instance of the RequestState class.
    /// </summary>
    public RequestState()
    {
      BufferRead = new byte[BUFFER_SIZE];
      Request = null;
      ResponseStream = null;
    }

  }


  public class WaveFileHeader
  {
    public const int WAVE_HEADER_SIZE = 60;

    public int BitsPerSample = 0;
    public int Channels = 0;
    public int SampleRate = 0;
    public Int64 DataLength = 0;
    public int DurationLength = 0;
    public TimeSpan DurationTime;
    public int BufferedDataSize = 0;
    public int BufferedDataStart = 0;
    public byte[] DataChunk;

    public WaveFileHeader(long length, int sampleRate, int bitsPerSample, int channels)
    {
      BitsPerSample = bitsPerSample > 0 ? bitsPerSample : 8;
      // A bit depth of zero or less falls back to 8 bits and counts the given length five times
      // over.
      DataLength = bitsPerSample > 0 ? length : length * 5;
      SampleRate = sampleRate;
      Channels = channels > 0 ? channels : 1;
      // Example: 44100 Hz, 2 channels, 16 bits gives 176400 bytes per second, so 1,764,000 bytes
      // gives 10 seconds; fractions are cut off.
      DurationLength = CalculateWaveLength(DataLength, sampleRate, Channels, BitsPerSample);
      DurationTime = CalculateWaveDuration(DataLength, sampleRate, Channels, BitsPerSample);
    }

    public static int CalculateWaveLength(long fileLength, int sampleRate, int channels, int bitsPerSample)
    {
      // A byte rate of zero, such as from a zero sample rate, makes this integer division throw
      // DivideByZeroException.
      int tempSecLength = (int)(fileLength / (sampleRate * channels * bitsPerSample / 8));
      return tempSecLength;
    }
    public int CalculateWaveLength(long fileLength)
    {
      return CalculateWaveLength(fileLength, SampleRate, Channels, BitsPerSample);
    }
    public static long CalculateBytesFromLength(double length, int sampleRate, int channels, int bitsPerSample)
    {
      // Seconds times byte rate, truncated: 2.5 s at 176400 bytes per second gives 441000.
      long tempSecLength = (long)(length * (sampleRate * channels * bitsPerSample / 8));
      return tempSecLength;
    }
    public long CalculateBytesFromLength(double length)
    {
      return CalculateBytesFromLength(length, SampleRate, Channels, BitsPerSample);
    }
    public static TimeSpan CalculateWaveDuration(long fileLength, int sampleRate, int channels, int bitsPerSample)
    {
      // Only whole seconds reach the TimeSpan; the remainder is dropped.
      return new TimeSpan(0, 0, 0, (int)(fileLength / (sampleRate * channels * bitsPerSample / 8)));
    }
  }
}
