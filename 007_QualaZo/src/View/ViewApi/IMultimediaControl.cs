/*
 * Declares the audio controls. The holder shows them, enables the microphone and speaker, and sets
 * volumes per audio set id with a force flag. The control reports volume and sound button changes
 * back.
 */
using QualaZo.QualaZo_II.Tools;
using System;
namespace QualaZo.View.ViewApi
{
    public interface IMultimediaControl : IWPFControl
    {
        /// <summary>
        /// Each volume event pairs a uint with an int.
        /// </summary>
        event EventHandler<DataEventMultiArgs<uint, int>> OnMicrophoneVolChanged;
        event EventHandler<DataEventMultiArgs<uint, int>> OnSpeakerVolumeChanged;

        Boolean AudioActive { get; set; }

        event EventHandler<DataEventArgs<int>> OnSoundBtnStateChanged;

        void SetVisible(bool visible);
        void SetMicrophoneEnable(bool enabled);
        void SetSpeakerEnable(bool enabled);

        void SetSpeakerVolume(int audioSetId, bool force);

        void SetMicrophoneVolume(int audioSetId, bool force);

        void SetAudioDevicesSet(int value);
    }
}
