/*
 * Sfx controller: ISfxCmd commands visit it, and it starts and stops a timeout, sets the audio
 * output device and volume, rings directly and reports ringing through OnIsRinging.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model.ServicesControllerCommends;


namespace QualaZo.Controller.Model.SfxController
{
    internal interface ISfxCmd : IAbstractCommand
    {
        void VisitSfxController(ISfxController controller);
    }

    //Commands
    internal interface ISfxController : ISfxControllerElement, IDisposable
    {
        void TimeoutStart();
        void TimeoutStop();

        event EventHandler<DataEventArgs<bool>> OnIsRinging;
        void SetAudioDevice(int OutputDevice);
        void SetAudioVolume(float volumeLevel);
        /// <summary>
        /// ERingType is a [Flags] enum, so TermState can combine bits; for example HARD_RING |
        /// MESSAGE is 0x0001 | 0x0008 = 0x0009.
        /// </summary>
        void DirectRing(ERingType TermState,bool isTestModeEnabled);
    }
}
