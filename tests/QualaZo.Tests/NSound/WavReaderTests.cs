/*
 * Checks WavReader against WAV data that a helper builds in memory as a RIFF header, a 16-byte PCM
 * format chunk and a data chunk. Tests either write these bytes to a temporary directory and open
 * the file by path, or pass them in a MemoryStream. They then compare header fields and decoded
 * samples, and check the exceptions for a wrong bit depth, for reading through a stream and for
 * bad or cut input. Each temporary directory is deleted in a finally block, even when an assertion
 * fails.
 */
using System;
using System.IO;
using System.Linq;
using NSound.Wav;
using NSound.Wav.Exception;
using Xunit;

namespace QualaZo.Tests.NSound
{
    public class WavReaderTests
    {
        /// <summary>A PCM WAV: 44-byte header, then the samples little-endian.</summary>
        internal static byte[] Wav(int rate, short channels, short bits, byte[] data)
        {
            var bytes = new MemoryStream();
            var w = new BinaryWriter(bytes);
            // The RIFF size counts everything after its own 8 bytes: 4 for WAVE, 24 for the fmt
            // chunk and 8 plus the data for the data chunk, hence 36 + data.Length; each char
            // array is written as one ASCII byte per char.
            w.Write("RIFF".ToCharArray()); w.Write(36 + data.Length); w.Write("WAVEfmt ".ToCharArray());
            // A chunk size of 16 and format tag 1 mark plain PCM.
            w.Write(16); w.Write((short)1); w.Write(channels); w.Write(rate);
            // Byte rate, then block align: for 22050 Hz, 2 channels and 16 bits, these are 88200
            // and 4.
            w.Write(rate * channels * bits / 8); w.Write((short)(channels * bits / 8)); w.Write(bits);
            w.Write("data".ToCharArray()); w.Write(data.Length); w.Write(data);
            return bytes.ToArray();
        }

        /// <summary>
        /// BitConverter gives two bytes per short in host byte order, concatenated in argument
        /// order.
        /// </summary>
        internal static byte[] Samples16(params short[] samples) => samples.SelectMany(BitConverter.GetBytes).ToArray();

        [Fact]
        public void ReadsTheHeaderAndTheSamplesOfAFile()
        {
            string dir = Programs.TempDir();
            string file = Path.Combine(dir, "a.wav");
            // Two stereo frames make 8 data bytes, so the file is 44 + 8 = 52 bytes.
            File.WriteAllBytes(file, Wav(22050, 2, 16, Samples16(1000, -1000, short.MaxValue, short.MinValue)));
            try
            {
                using (var reader = new WavReader())
                {
                    Assert.True(reader.Open(file));
                    Assert.Equal("RIFF", reader.WAVHeaderString);
                    Assert.Equal("WAVE", reader.RIFFTypeString);
                    Assert.True(reader.IsStereo);
                    Assert.Equal(22050, reader.SampleRateHz);
                    Assert.Equal(88200, reader.BytesPerSec);
                    Assert.Equal(4, reader.BytesPerSample);
                    Assert.Equal(16, reader.BitsPerSample);
                    Assert.Equal(8, reader.DataSizeBytes);
                    Assert.Equal(52, reader.FileSizeBytes);
                    // NumSamples counts blocks of BytesPerSample bytes: 8 / 4 = 4.
                    Assert.Equal(4, reader.NumSamples);

                    // Both 16-bit getters advance the same read position and return values in file
                    // order, with the left and right channels interleaved.
                    Assert.Equal(1000, reader.GetNextSampleAs16Bit());
                    Assert.Equal(-1000, reader.GetNextSample_16bit());
                    Assert.Equal(short.MaxValue, reader.GetNextSample_16bit());
                    // Three reads out of four leave one.
                    Assert.Equal(1, reader.NumSamplesRemaining);
                    // Asking a 16-bit file for 8-bit samples throws, and the exception reports the
                    // file's actual depth.
                    var e = Assert.Throws<WavFileBitsPerSampleException>(() => reader.GetNextSample_8bit());
                    Assert.Equal(16, e.BitsPerSample);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ScalesEightBitSamplesToSixteen()
        {
            string dir = Programs.TempDir();
            string file = Path.Combine(dir, "a.wav");
            File.WriteAllBytes(file, Wav(8000, 1, 8, new byte[] { 255, 128, 0, 129, 127 }));
            try
            {
                using (var reader = new WavReader())
                {
                    Assert.True(reader.Open(file));
                    // The five expected values below scale each side of 128 separately: above it
                    // by 32767/127, so 255 gives 32767 and 129 gives 258; below it by 256, so 0
                    // gives -32768 and 127 gives -256.
                    Assert.False(reader.IsStereo);
                    // Unsigned 8-bit: 128 is silence, 0 the lowest and 255 the highest value.
                    Assert.Equal(new short[] { 32767, 0, -32768, 258, -256 },
                        new[] { reader.GetNextSampleAs16Bit(), reader.GetNextSampleAs16Bit(), reader.GetNextSampleAs16Bit(),
                            reader.GetNextSampleAs16Bit(), reader.GetNextSampleAs16Bit() });
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CloseReleasesTheFile()
        {
            string dir = Programs.TempDir();
            string file = Path.Combine(dir, "a.wav");
            File.WriteAllBytes(file, Wav(8000, 1, 16, Samples16(1, 2)));
            try
            {
                var reader = new WavReader();
                Assert.True(reader.Open(file));
                // One read happens first, so Close runs on a reader that has already read data.
                Assert.Equal(1, reader.GetNextSample_16bit());
                reader.Close();
                // Opening for writing fails while something still holds the file with a sharing
                // mode that excludes writers.
                using (File.Open(file, FileMode.Open, FileAccess.Write)) { }
                // Keeps the reader reachable until here, so a finalizer cannot release the file
                // before the write open and hide a Close that did nothing.
                GC.KeepAlive(reader);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void OpenStreamReadsOnlyTheHeaderAndRewinds()
        {
            var stream = new MemoryStream(Wav(8000, 1, 16, Samples16(1, 2, 3)));
            using (var reader = new WavReader())
            {
                Assert.True(reader.Open(stream));
                // After parsing the header, Open(stream) leaves the stream position back at 0.
                Assert.Equal(0, stream.Position);
                Assert.Equal(8000, reader.SampleRateHz);
                // 6 data bytes at 2 bytes per mono 16-bit sample give 3.
                Assert.Equal(3, reader.NumSamples);
                // A reader opened on a stream yields header data only; reading a sample throws.
                Assert.Throws<WavFileReadException>(() => reader.GetNextSample_16bit());
            }
        }

        [Fact]
        public void EachReaderKeepsItsOwnFileSize()
        {
            string dir = Programs.TempDir();
            File.WriteAllBytes(Path.Combine(dir, "a.wav"), Wav(8000, 1, 16, Samples16(1)));
            File.WriteAllBytes(Path.Combine(dir, "b.wav"), Wav(8000, 1, 16, Samples16(1, 2, 3)));
            try
            {
                using (var a = new WavReader())
                using (var b = new WavReader())
                {
                    a.Open(Path.Combine(dir, "a.wav"));
                    b.Open(Path.Combine(dir, "b.wav"));
                    // a.wav holds one sample, so 44 + 2 = 46; b.wav would give 50, so opening b
                    // must not change a's value.
                    Assert.Equal(46, a.FileSizeBytes);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void NonWavAndTruncatedFilesRaiseWavFileExceptions()
        {
            string dir = Programs.TempDir();
            string text = Path.Combine(dir, "text.wav"), cut = Path.Combine(dir, "cut.wav");
            File.WriteAllText(text, "not a wave file at all");
            // The first 20 bytes are the RIFF id, the size, WAVE, the "fmt " id and the chunk
            // size, with none of the format fields.
            File.WriteAllBytes(cut, Wav(8000, 1, 16, Samples16(1, 2)).Take(20).ToArray());
            try
            {
                using (var reader = new WavReader())
                {
                    // Non-WAV content is reported as WavFileException, which names the method that
                    // threw it.
                    var e = Assert.Throws<WavFileException>(() => reader.Open(text));
                    Assert.Equal("WavReader.Open()", e.ThrowingMethodName);
                    // A missing file also surfaces as WavFileException.
                    Assert.Throws<WavFileException>(() => reader.Open(Path.Combine(dir, "missing.wav")));
                    // The same check, made through the stream overload.
                    Assert.Throws<WavFileException>(() => reader.Open(new MemoryStream(File.ReadAllBytes(text))));

                    // Cut inside the format chunk: the ids pass, the fields do not.
                    Assert.False(reader.Open(cut));
                    // The failed open leaves the reader without a 16-bit depth, so the 16-bit read
                    // throws the bits-per-sample exception.
                    Assert.Throws<WavFileBitsPerSampleException>(() => reader.GetNextSample_16bit());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
