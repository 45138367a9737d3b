// Part of a stand-in for the LumiSoft.Net library (not served by NuGet), written from QualaZo's
// callers. The sound card is a device this host lacks: the one output device here plays nothing,
// but takes the audio at the pace its format gives, so buffering and the end of a sound come as
// they would.
using System;
using System.IO;
using System.Threading;
using NAudio.Wave;

namespace LumiSoft.Net.Media
{
    public class AudioOutDevice
    {
        internal AudioOutDevice(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>An output stream of PCM audio written in pieces and played as it comes.</summary>
    public class AudioOut : IDisposable
    {
        private readonly int bytesPerSecond;
        private readonly Timer clock;
        private readonly object sync = new object();
        private double buffered;
        private bool paused, buffering = true;
        private DateTime last = DateTime.UtcNow;

        /// <summary>The output devices: one, which plays nothing.</summary>
        public static AudioOutDevice[] Devices { get; } = { new AudioOutDevice("Stand-in audio output") };

        /// <summary>True when an output runs out of audio, false when audio comes again.</summary>
        public static event EventHandler<EventArgs<bool>> BufferingStateChanged;

        public AudioOut(AudioOutDevice device, int samplesPerSec, int bitsPerSample, int channels)
        {
            bytesPerSecond = samplesPerSec * bitsPerSample / 8 * channels;
            clock = new Timer(state =>
            {
                Take();
                if (BytesBuffered == 0)
                    SetBuffering(true);
            }, null, 20, 20);
        }

        /// <summary>0 to 100.</summary>
        public int Volume { get; set; }

        /// <summary>Bytes written and not yet played.</summary>
        public int BytesBuffered
        {
            get { lock (sync) return (int)buffered; }
        }

        public bool IsDisposed { get; private set; }

        public void WriteBuffered(byte[] buffer, int offset, int count)
        {
            lock (sync)
            {
                Take();
                buffered += count;
            }
            SetBuffering(false);
        }

        /// <summary>Drops the audio not yet played.</summary>
        public void Flush()
        {
            lock (sync)
                buffered = 0;
        }

        public void Pause()
        {
            lock (sync)
            {
                Take();
                paused = true;
            }
        }

        public void Resume()
        {
            lock (sync)
            {
                last = DateTime.UtcNow;
                paused = false;
            }
        }

        public void Dispose()
        {
            clock.Dispose();
            IsDisposed = true;
        }

        /// <summary>Takes the audio due since the last call.</summary>
        private void Take()
        {
            lock (sync)
            {
                DateTime now = DateTime.UtcNow;
                if (!paused)
                    buffered = Math.Max(0, buffered - (now - last).TotalSeconds * bytesPerSecond);
                last = now;
            }
        }

        private void SetBuffering(bool value)
        {
            lock (sync)
            {
                if (buffering == value || IsDisposed)
                    return;
                buffering = value;
            }
            BufferingStateChanged?.Invoke(this, new EventArgs<bool>(value));
        }
    }

    /// <summary>Plays wave files on an output device, in the background.</summary>
    public class WavePlayer
    {
        private readonly AudioOutDevice device;
        private CancellationTokenSource playing;

        public WavePlayer(AudioOutDevice device)
        {
            this.device = device;
        }

        /// <summary>Plays the wave count times, delay milliseconds apart; a sound already playing stops.</summary>
        public void Play(Stream stream, int count, int delay)
        {
            TimeSpan length;
            using (var reader = new WaveFileReader(stream))
                length = reader.TotalTime;
            Stop();
            CancellationToken stop = (playing = new CancellationTokenSource()).Token;
            new Thread(() =>
            {
                for (int i = 0; i < count && !stop.IsCancellationRequested; i++)
                    stop.WaitHandle.WaitOne(length + TimeSpan.FromMilliseconds(i + 1 < count ? delay : 0));
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            playing?.Cancel();
        }
    }
}
