using System;
using NAudio.Wave;

namespace NSound
{
    /// <summary>
    /// NAudio's WaveOut with the device error event AudioPlayer subscribes to. It is raised when
    /// playback stops because of an error.
    /// </summary>
    internal class WaveOut : NAudio.Wave.WaveOut
    {
        public event EventHandler OnWaveOutError;

        public WaveOut(WaveCallbackInfo callbackInfo) : base(callbackInfo)
        {
            PlaybackStopped += (sender, e) => { if (e.Exception != null) OnWaveOutError?.Invoke(this, EventArgs.Empty); };
        }
    }
}
