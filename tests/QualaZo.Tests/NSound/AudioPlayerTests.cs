using System;
using System.IO;
using System.Linq;
using System.Threading;
using NSound;
using Xunit;

namespace QualaZo.Tests.NSound
{
    /// <summary>
    /// Plays on the sound card stand-in (stubs/winmm): the device takes NAudio's buffers and hands
    /// each back after its playing time. AudioPlayer opens 250 ms buffers (500 ms latency, two buffers).
    /// </summary>
    public class AudioPlayerTests
    {
        /// <summary>A 16-bit mono 8 kHz tone of the given length: 16000 bytes a second.</summary>
        static byte[] Tone(int milliseconds) =>
            WavReaderTests.Wav(8000, 1, 16, WavReaderTests.Samples16(Enumerable.Range(0, 8 * milliseconds)
                .Select(i => (short)(i % 16 < 8 ? 3000 : -3000)).ToArray()));

        /// <summary>Counts the bytes read from it, and fails every read past a given length.</summary>
        class Source : MemoryStream
        {
            public long BytesRead, FailPast = long.MaxValue;
            public Source(byte[] bytes) : base(bytes) { }
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (Position + count > FailPast) throw new IOException("read failed");
                int n = base.Read(buffer, offset, count);
                BytesRead += n;
                return n;
            }
        }

        [Fact]
        public void PlaysAFileToItsEnd()
        {
            string dir = Programs.TempDir();
            string file = Path.Combine(dir, "tone.wav");
            File.WriteAllBytes(file, Tone(1000));
            try
            {
                using (var player = new AudioPlayer(0))
                {
                    int ready = 0, errors = 0;
                    player.OnAudioPlayerReady += (s, e) => ready++;
                    player.OnAudioDeviceError += (s, e) => errors++;
                    player.Load(file);

                    player.Play();
                    Assert.Equal(1, ready);
                    Thread.Sleep(300);
                    player.Play();              // still playing: goes on, no new start
                    Assert.Equal(1, ready);
                    Thread.Sleep(1200);
                    player.Play();              // ended at 1 s: starts again from the beginning
                    Assert.Equal(2, ready);
                    Assert.Equal(0, errors);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void PlayLoopingReplaysAfterGapTimeUntilStop()
        {
            var source = new Source(Tone(1000));
            using (var player = new AudioPlayer(0) { GapTime = 1000 })
            {
                player.Load(source);
                long before = source.BytesRead;
                // Plays started: each reads the 16000 data bytes again, a buffer at a time.
                Func<long> plays = () => (source.BytesRead - before + 15999) / 16000;

                player.PlayLooping();
                Thread.Sleep(1500);             // played 1 s, waiting out the gap
                Assert.Equal(1, plays());
                Thread.Sleep(1000);             // replaying since 2 s
                Assert.Equal(2, plays());
                player.Stop();
                Thread.Sleep(2000);             // no replay at 4 s
                Assert.Equal(2, plays());
            }
        }

        [Fact]
        public void ReportsADeviceErrorWhenPlaybackFails()
        {
            int ready = 0, errors = 0;
            var source = new Source(Tone(1000)) { FailPast = 44 + 8000 };
            using (var player = new AudioPlayer(0))
            {
                player.OnAudioPlayerReady += (s, e) => ready++;
                player.OnAudioDeviceError += (s, e) => Interlocked.Increment(ref errors);
                player.Load(source);
                player.Play();
                Assert.Equal(0, errors);        // the first two buffers are read at the start
                Thread.Sleep(1000);             // the third fails: playback stops with the error at 0.5 s
                Assert.Equal(1, errors);
                Assert.Equal(1, ready);
            }
        }
    }
}
