using System.IO;

namespace NSound.Wav
{
   /// <summary>
   /// A generic interface for a WAV file reader.
   /// </summary>
   public interface IWavReader
   {      
      bool IsWavFile(string fileName);
      bool IsWavFile(Stream fileStream);     
      /// <summary>
      /// Returns false rather than throwing when the file cannot be opened as a wave file.
      /// </summary>
      bool Open(string fileName);
      bool Open(Stream fileStream);
      void Close();

      string Filename { get; }
      
      // char[4] containing "RIFF"
      char[] WAVHeader { get; }
      /// <summary>
      /// The same four header characters as WAVHeader, as a string for easy comparison.
      /// </summary>
      string WAVHeaderString { get; }
      
      // char[4] containing "WAVE" for Discrete Wave
      char[] RIFFType { get; }
      string RIFFTypeString { get; }

      /// <summary>
      /// Gets the number of channels in the wav data
      /// </summary>
      byte NumChannels { get; }
      /// <summary>
      /// True when NumChannels is two.
      /// </summary>
      bool IsStereo { get; }

      /// <summary>
      /// Gets the sample rate of the wav data in Hertz
      /// Typical values are : 11025, 22050 and 44100 Hz.
      /// </summary>
      int SampleRateHz { get; }

      int BytesPerSec { get; }
      /// <summary>
      /// Bytes in one sample frame across all channels, so 16-bit stereo gives 4.
      /// </summary>
      short BytesPerSample { get; }
      short BitsPerSample { get; }

      /// <summary>
      /// Size of the sample data alone, excluding header bytes, so it is smaller than
      /// FileSizeBytes.
      /// </summary>
      int DataSizeBytes { get; }      
      long FileSizeBytes { get; }

      // total number of samples in the wav file
      // at 44Khz, 44000 samples represent 1 second of audio
      // samples are stored in the order [L0:R0], [L1:R1], ... [Ln, Rn] for 
      //   stereo files.
      int NumSamples { get; }
      /// <summary>
      /// Samples not yet read, counting down from NumSamples as reading advances.
      /// </summary>
      int NumSamplesRemaining { get; }

   }
}
