/*
 * Plays the client's notification sounds and tracks ringing state. The constructor registers as a
 * ready-made observer, then builds one AudioPlayer per sound (ring, beep, new message, first
 * message) plus a test player, loads each with its embedded resource and hooks their ready and
 * device-error events. Device errors cross to the main thread through audioErrorBridge and reach
 * the user once until a ready event re-arms isAudioReady. Cooperation events reset ringing state
 * and request the client id, which returns through OnIdArrive. DirectRing plays message sounds
 * through a separate LumiSoft WavePlayer, and commands reach the controller through
 * ServeSfxController.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NSound;
using LumiSoft.Net.Media;
using SRA = QualaZo.Resources.Audio;
using QualaZo.Model.ModelApi;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController;
using QualaZo.QualaZo_II.log4net;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.ClientInfoControllerCommands;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Connections.TCPIP;
using Localization = Galrolia.Localization;

namespace QualaZo.Controller.Model.SfxController
{
    internal class SfxController : IReadyMadeObserver, ISfxController, ISfxControllerElement, IDisposable, IWaitingForInfo
    {
        #region ATTRIBUTES
        private IProtocolObjectId currentUserId;

        private CommandFactory factory;
        bool isRinging;
        bool isLoopRinging;
        int audioDeviceId;
        /// <summary>
        /// Each of these dictionaries holds exactly one entry, a player mapped to the resource
        /// stream it was loaded from, and the code reaches that player through First().
        /// </summary>
        Dictionary<AudioPlayer, UnmanagedMemoryStream> beepPlayer;
        Dictionary<AudioPlayer, UnmanagedMemoryStream> newMsgPlayer;
        Dictionary<AudioPlayer, UnmanagedMemoryStream> firstMsgPlayer;
        Dictionary<AudioPlayer, UnmanagedMemoryStream> ringPlayer;
        AudioPlayer testPlayer;
        ERingType latestTermState;
        /// <summary>
        /// Carries device-error notices from the players' events onto the main thread, where
        /// audioErrorBridge_MsgReceived handles them.
        /// </summary>
        MainThreadInvoker<InterThreadDataParam> audioErrorBridge = new MainThreadInvoker<InterThreadDataParam>();
        /// <summary>
        /// Starts true so the first device error is reported; cleared after reporting and set again
        /// by any ready event.
        /// </summary>
        bool isAudioReady = true;

        #endregion

        #region LIFECYCLE & MEMBERS

        public SfxController(CommandFactory cFactory)
        {
            // The null-factory throw below is inside this try, so it is caught here as well: a
            // null factory does not escape the constructor and only the log entry is written.
            try
            {
                if (cFactory != null)
                {
                    factory = cFactory;
                    // Registration runs before any player exists; if a later step throws, the
                    // remaining players and dictionaries stay null, which the null checks in
                    // SetAudioVolume and Dispose cover.
                    InitReadyMadeObservation();

                    // Every player starts on device 0 until SetAudioDevice moves them.
                    audioDeviceId = 0;

                    ringPlayer = new Dictionary<AudioPlayer, UnmanagedMemoryStream>();
                    ringPlayer.Add(new AudioPlayer(audioDeviceId) { GapTime = 50 }, SRA.ResourceAudio.Ring);
                    testPlayer = new AudioPlayer(audioDeviceId);
                    testPlayer.GapTime = 50;
                    beepPlayer = new Dictionary<AudioPlayer, UnmanagedMemoryStream>();
                    beepPlayer.Add(new AudioPlayer(audioDeviceId) { GapTime = 50 }, SRA.ResourceAudio.Beep);
                    newMsgPlayer = new Dictionary<AudioPlayer, UnmanagedMemoryStream>();
                    newMsgPlayer.Add(new AudioPlayer(audioDeviceId) { GapTime = 50 }, SRA.ResourceAudio.New_Message);
                    firstMsgPlayer = new Dictionary<AudioPlayer, UnmanagedMemoryStream>();
                    firstMsgPlayer.Add(new AudioPlayer(audioDeviceId) { GapTime = 50 }, SRA.ResourceAudio.FirstMessage);

                    // The test player gets the ring sound but is kept outside the dictionaries, so
                    // StopSound never treats it as the ring player.
                    testPlayer.Load(SRA.ResourceAudio.Ring);
                    ringPlayer.First().Key.Load(ringPlayer.First().Value);
                    newMsgPlayer.First().Key.Load(newMsgPlayer.First().Value);
                    firstMsgPlayer.First().Key.Load(firstMsgPlayer.First().Value);
                    beepPlayer.First().Key.Load(beepPlayer.First().Value);
                    // All five players share the same two handlers, so any player becoming ready
                    // re-arms error reporting for all of them.
                    newMsgPlayer.First().Key.OnAudioPlayerReady += new EventHandler(audio_OnAudioPlayerReady);
                    newMsgPlayer.First().Key.OnAudioDeviceError += new EventHandler(audioPlayer_OnAudioDeviceError);
                    firstMsgPlayer.First().Key.OnAudioPlayerReady += new EventHandler(audio_OnAudioPlayerReady);
                    firstMsgPlayer.First().Key.OnAudioDeviceError += new EventHandler(audioPlayer_OnAudioDeviceError);
                    beepPlayer.First().Key.OnAudioPlayerReady += new EventHandler(audio_OnAudioPlayerReady);
                    beepPlayer.First().Key.OnAudioDeviceError += new EventHandler(audioPlayer_OnAudioDeviceError);
                    ringPlayer.First().Key.OnAudioPlayerReady += new EventHandler(audio_OnAudioPlayerReady);
                    ringPlayer.First().Key.OnAudioDeviceError += new EventHandler(audioPlayer_OnAudioDeviceError);
                    testPlayer.OnAudioPlayerReady += new EventHandler(audio_OnAudioPlayerReady);
                    testPlayer.OnAudioDeviceError += new EventHandler(audioPlayer_OnAudioDeviceError);
                    audioErrorBridge.MsgReceived += new EventHandler<InterThreadDataParam>(audioErrorBridge_MsgReceived);
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }
            catch (Exception e)
            {
                string msg = Localization.I18N._("There is a problem with the audio playback device.") + "\r\n" + e.Message;

                // The factory may be null here when the throw above was the cause, so the
                // user-facing command is skipped and only the log is written.
                if (cFactory != null)
                {
                    ErrorCmd cmd = cFactory.GetErrorCmd();
                    cmd.MessageSource = QualaZo.Controller.ViewController.EMsgSource.AUDIO;
                    cmd.Message = msg;
                    cmd.Execute();
                }
                CLogger.WriteLog(ELogLevel.ERROR, msg);
            }
        }

        void audioPlayer_OnAudioDeviceError(object sender, EventArgs e)
        {
            // Only forwards the notice; the one-byte payload is never read by
            // audioErrorBridge_MsgReceived.
            audioErrorBridge.HandleMsg(new InterThreadDataParam(new byte[1], 1));
        }

        void audio_OnAudioPlayerReady(object sender, EventArgs e)
        {
            // Sends an AUDIO-sourced command with an empty message after any player reports ready.
            var _cmd = factory.GetErrorCmd();
            _cmd.MessageSource = EMsgSource.AUDIO;
            _cmd.Message = "";
            CLogger.WriteLog(ELogLevel.ERROR, _cmd.Message);
            _cmd.Execute();
            // This sets the flag that audioErrorBridge_MsgReceived checks. After any ready
            // event, the next device error is reported to the user again.
            isAudioReady = true;
        }

        /// <summary>
        /// Runs on the main thread. The isAudioReady flag makes the device error reach the user and
        /// the log at most once until the next ready event sets it back to true.
        /// </summary>
        void audioErrorBridge_MsgReceived(object sender, InterThreadDataParam e)
        {
            // The command is fetched on every call, but it is only filled in and executed while
            // isAudioReady is still true.
            var _cmd = factory.GetErrorCmd();
            if (isAudioReady)
            {
                isAudioReady = false;
                _cmd.MessageSource = EMsgSource.AUDIO;
                _cmd.Message = Localization.I18N._("There is a problem with the audio playback device.");
                CLogger.WriteLog(ELogLevel.ERROR, _cmd.Message);
                _cmd.Execute();
            }
        }

        /// <summary>
        /// This method adds this object to the observers of all the objects of the related models.
        /// </summary>
        void InitReadyMadeObservation()
        {
            // If the command reports failure, construction still continues; the failure is logged
            // and shown with the method name as the message.
            AddReadyModeObserverCmd _cmd = factory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            _cmd.ReadyMadeObserver = this;
            isRinging = false;
            if (!_cmd.Execute())
            {
                ErrorCmd _cmd2 = factory.GetErrorCmd();
                _cmd2.MessageSource = EMsgSource.AUDIO;
                _cmd2.Message = "SfxController.InitReadyMadeObservation";
                CLogger.WriteLog(ELogLevel.ERROR, _cmd2.Message);
                _cmd2.Execute();
            }
        }

        #endregion

        #region HANDLERS

        // Once ready for cooperation, the ringing state is reset and the client id is requested.
        public void DoOnReadyForCooperation(Object sender, DataEventArgs<ILogInfo> arg)
        {
            isRinging = false;
            isLoopRinging = false;
            latestTermState = ERingType.NONE;
            // now get the user id
            ClientIdCmd _cmd = factory.GetClientIdCmd();
            _cmd.WaitingForInfo = this; // required by the command
            _cmd.Execute();
        }

        public void DoOnNoLongerReadyForCooperation(Object sender, EventArgs arg)
        {
            // Clears the id so nothing from the previous session is kept; OnIdArrive sets it again
            // after the next ready event.
            currentUserId = null;
            isRinging = false; // no more playing here
        }

        /// <summary>
        /// Updates the stored id and moves each of the five players to the new device; DirectRing
        /// does not use this id and picks its device by name from the settings.
        /// </summary>
        public void SetAudioDevice(int outputDevice)
        {
            audioDeviceId = outputDevice;
            ringPlayer.First().Key.SetDeviceId(audioDeviceId);
            testPlayer.SetDeviceId(audioDeviceId);
            newMsgPlayer.First().Key.SetDeviceId(audioDeviceId);
            firstMsgPlayer.First().Key.SetDeviceId(audioDeviceId);
            beepPlayer.First().Key.SetDeviceId(audioDeviceId);
        }

        public void SetAudioVolume(float volumeLevel)
        {
            try
            {
                // These fields are null after Dispose or after a failed constructor, in which case
                // the volume change is silently skipped.
                if (ringPlayer != null && testPlayer != null && newMsgPlayer != null && beepPlayer != null && firstMsgPlayer != null)
                {
                    ringPlayer.First().Key.Volume = volumeLevel;
                    testPlayer.Volume = volumeLevel;
                    newMsgPlayer.First().Key.Volume = volumeLevel;
                    firstMsgPlayer.First().Key.Volume = volumeLevel;
                    beepPlayer.First().Key.Volume = volumeLevel;
                }
            }
            catch (Exception e)
            {
                ErrorCmd _cmd = factory.GetErrorCmd();
                _cmd.MessageSource = EMsgSource.AUDIO;
                _cmd.Message = Localization.I18N._("There is a problem with the audio playback device.") + "\r\n" + e.Message;
                CLogger.WriteLog(ELogLevel.ERROR, _cmd.Message);
                _cmd.Execute();
            }
        }
        public void TimeoutStart()
        {
            if (!isRinging)
            {
                try
                {
                }
                catch (Exception)
                {
                }
            }
        }

        public void TimeoutStop()
        {
            if (isRinging)
            {
            }
        }
        #region IS_RINGING
        public event EventHandler<DataEventArgs<bool>> OnIsRinging;
        #endregion

        /// <summary>
        /// Plays the notification sound matching the given ring type.
        /// </summary>
        /// <param name="termState">the ring type to notify about</param>
        /// <param name="isTestModeEnabled">when set, no sound is played</param>
        public void DirectRing(ERingType termState, bool isTestModeEnabled)
        {
            // With sound notifications turned off in the settings nothing happens, and
            // latestTermState is left unchanged as well.
            if (QualaZo.Properties.GalroliaSettings.Default.IsSoundNotfifycationEnabled)
            {
                try
                {
                    // Names are collected in AudioOut.Devices order, so the index of the
                    // configured name also selects the matching device.
                    List<string> deviceList = new List<string>();
                    foreach (AudioOutDevice device in AudioOut.Devices)
                    {
                        deviceList.Add(device.Name);
                    }
                    // A new WavePlayer is created on every call; an error while building it,
                    // including a configured device name that is not in the list, ends the attempt
                    // in the outer catch.
                    LumiSoft.Net.Media.WavePlayer m_pPlayer = new LumiSoft.Net.Media.WavePlayer(AudioOut.Devices[deviceList.IndexOf(QualaZo.Properties.GalroliaSettings.Default.RingAudioOutDevice)]);
                    // MESSAGE is tested first, so a termState that contains both MESSAGE and
                    // FIRST_MESSAGE plays only the new-message sound.
                    if (ERingTypeTest.EnumVariableContains(termState, ERingType.MESSAGE) && QualaZo.Properties.GalroliaSettings.Default.UseNewMsgSoundNotification)
                    {
                        if (!isTestModeEnabled)
                        {
                            try
                            {
                                m_pPlayer.Play(SRA.ResourceAudio.New_Message, 1, 0);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (ERingTypeTest.EnumVariableContains(termState, ERingType.FIRST_MESSAGE) && QualaZo.Properties.GalroliaSettings.Default.UseFirstMsgSoundNotification)
                    {
                        if (!isTestModeEnabled)
                        {
                            try
                            {
                                m_pPlayer.Play(SRA.ResourceAudio.FirstMessage, 1, 0);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Reached when termState matches neither message type or its sound option
                        // is disabled; it calls Stop on the WavePlayer just created, whatever the
                        // test mode.
                        m_pPlayer.Stop();
                    }
                }
                catch
                {
                }
                // Sits outside the try, so the requested state is recorded even when playback
                // failed.
                latestTermState = termState;
            }
        }

        private void StopSound(Dictionary<AudioPlayer, UnmanagedMemoryStream> _player)
        {
            // A null dictionary yields a null player, which skips Stop.
            var stopPlayer = _player != null ? _player.First().Key : null;
            if (stopPlayer != null)
            {
                stopPlayer.Stop();
            }
            // Only stopping the ring player ends looped ringing and tells the OnIsRinging
            // subscribers, such as handlers added through AddBellObserverCmd, that ringing has
            // stopped.
            if (stopPlayer == ringPlayer.First().Key)
            {
                isLoopRinging = false;
                RiseOnIsRinging(false);
            }
        }

        private void Play(Dictionary<AudioPlayer, UnmanagedMemoryStream> player)
        {
            // First() throws on an empty dictionary, so the count check turns that case into a
            // no-op.
            if (player.Count > 0)
            {
                player.First().Key.Play();
            }
        }
        private void PlayLoop(Dictionary<AudioPlayer, UnmanagedMemoryStream> player)
        {
            if (player.Count > 0)
            {
                player.First().Key.PlayLooping();
            }
        }
        #endregion

        private void RiseOnIsRinging(bool isRinging)
        {
            // The check avoids invoking the event when nobody has subscribed.
            if (OnIsRinging != null)
            {
                OnIsRinging(this, new DataEventArgs<bool>(isRinging));
            }
        }

        public void ServeSfxController(ISfxCmd command)
        {
            // A command passes itself in, and its VisitSfxController receives this controller so
            // it can act on it directly, as AddBellObserverCmd does by subscribing to OnIsRinging.
            command.VisitSfxController(this);
        }

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                if (ringPlayer != null && testPlayer != null && beepPlayer != null && newMsgPlayer != null)
                {
                    testPlayer.Dispose();
                    beepPlayer.First().Key.Dispose();
                    newMsgPlayer.First().Key.Dispose();
                    ringPlayer.First().Key.Dispose();
                    firstMsgPlayer.First().Key.Dispose();
                    // Nulling the fields makes a second Dispose skip the block and makes
                    // SetAudioVolume do nothing afterwards.
                    ringPlayer = null;
                    testPlayer = null;
                    newMsgPlayer = null;
                    beepPlayer = null;
                    firstMsgPlayer = null;
                }
            }
            catch
            {
            }
        }

        #endregion

        #region IWaitingForInfo Members

        public void OnIdArrive(IClientInfo info)
        {
            // A null info clears the id instead of keeping the previous one.
            if (info != null)
            {
                currentUserId = info.Id;
            }
            else
            {
                currentUserId = null;
            }
        }

        #endregion

        private void player_MediaEnded(object sender, EventArgs e)
        {
            // Only clears the flag; ringing subscribers are not notified here.
            isRinging = false;
        }
    }
}
