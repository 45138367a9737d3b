/*
 * Plays recordings streamed over HTTP or FTP in a window that hides instead of closing, so it can
 * be shown again. Selecting a recording raises OnPlayRecord with its URL, and PlayPath starts an
 * asynchronous request. The response callbacks first read a 60-byte header to set up the
 * WaveFileHeader, the codec and an output device. They then copy 260-byte chunks into a
 * full-length DataChunk and decode them and queue them for output. Every 100 ms a
 * System.Timers.Timer hands work to the dispatcher, which advances the elapsed time, moves the
 * slider and spots stalls or the end. AudioOutDevice, WaveFile and RequestStatus are shared by the
 * UI thread and the network callbacks, and when both AudioOutDevice and WaveFile are null the next
 * response is read as a new file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Galrolia.Localization;

using LumiSoft.Net.Media;
using LumiSoft.Net.Media.Codec.Audio;

using QualaZo.Properties;
using QualaZo.View.ViewApi;
using QualaZo.QualaZo_II.Tools;

using QualaZo.Model.Actions;

using QualaZo.QualaZo_II;
using QualaZo.QualaZo_II.log4net;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using System.Windows.Controls.Primitives;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
    {
    public partial class RecordPlaybackWindow : SpecialWindow, IRecordPlaybackWindow
        {
        #region Members

        ResourceDictionary MyStyles = new ResourceDictionary();

        /// <summary>
        /// Set by ShowPlaybackWindow; its SessionId is appended to every HTTP recording URL, so it
        /// must be non-null before an HTTP recording is selected or saved.
        /// </summary>
        RecordingsCollection Records = null;
        /// <summary>
        /// Created once in InitEvents with a 100 ms interval; its Elapsed handler is attached only
        /// while PlayerTimerControl has it running.
        /// </summary>
        Timer PlayerTimer = null;
        /// <summary>
        /// Estimated playback position in milliseconds, advanced by each tick and recomputed from
        /// the slider on a seek.
        /// </summary>
        int PlayerTime;

        /// <summary>
        /// Recreated for each new file and on every replay from the buffer; while it and WaveFile
        /// are both null, the next network read is treated as a file header.
        /// </summary>
        AudioOut AudioOutDevice = null;
        AudioCodec ActiveAudioCodec = null;
        /// <summary>
        /// Holds the total data length and the full-size DataChunk; BufferedDataStart and
        /// BufferedDataSize mark the bytes downloaded so far.
        /// </summary>
        WaveFileHeader WaveFile = null;

        /// <summary>
        /// The request currently streaming, written by the network callbacks on pool threads and
        /// closed by DisposeRequestState; null when nothing is downloading.
        /// </summary>
        RequestState RequestStatus;

        /// <summary>
        /// Backing field of State; write through State so the status label follows.
        /// </summary>
        EPLAYER_STATUS Status = EPLAYER_STATUS.PLAYER_STATUS_READY_STOPPED;

        /// <summary>
        /// Last value reported by AudioOut.BufferingStateChanged; while it is true, the timer tick
        /// does not switch the label to Playing.
        /// </summary>
        bool BufferingState = false;

        string CurrentURL = string.Empty;

        /// <summary>
        /// Kept between files, so each newly created output device starts at the slider's level (75
        /// at first).
        /// </summary>
        int Volume = 75;

        #endregion

        #region Init

        /// <summary>
        /// InitializeComponent must run first, because InitEvents subscribes to the slider parts it
        /// creates. The final State assignment sets the status label to Ready.
        /// </summary>
        public RecordPlaybackWindow ()
            {
            InitializeComponent();

            InitCommandsHook();

            MyStyles.Source = new Uri("/QualaZo;component/Resources/PhoneCTI/CommonStyles/CommonStyleInclude2.xaml", UriKind.RelativeOrAbsolute);

            InitEvents();

            State = EPLAYER_STATUS.PLAYER_STATUS_READY_STOPPED;
            }

        /// <summary>
        /// Wires the seek handler and the close handler, and creates the timer stopped and without
        /// its Elapsed handler, which PlayerTimerControl adds later.
        /// </summary>
        private void InitEvents ()
            {
            PART_TrackSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(PART_TrackSlider_ValueChanged);

            Closing += new System.ComponentModel.CancelEventHandler(this.BrowserWindow_Closing);

            if (this.PlayerTimer == null)
                {
                this.PlayerTimer = new Timer();
                this.PlayerTimer.Interval = 100;
                this.PlayerTimer.Stop();
                this.PlayerTimer.Enabled = false;
                }

            // Shows the starting volume of 75 on the slider.
            this.PART_VolumeSlider.Value = (double)Volume;
            }

        #endregion

        #region Player

        /// <summary>
        /// Runs on a timer thread and queues all its work on the dispatcher at Send priority. Each
        /// tick adds Interval plus 10 percent to PlayerTime, i.e. 100 + 10 = 110 ms, so ten ticks
        /// give 1100 ms and show "00:01". It converts that time to a byte position and moves the
        /// slider there without raising the seek handler. If the device has nothing queued before
        /// the data end, it marks the player not ready and moves the slider past the buffered
        /// range. Once the position reaches DataLength, the player stops.
        /// </summary>
        private void PlayerTimer_Tick (object sender, EventArgs e)
            {
            // the run is fired on different thread
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // fill the duration bar
                PART_TrackSlider.Minimum = 0;

                // must be after calculating playersize, as the state event starts the timer
                if (!BufferingState && State != EPLAYER_STATUS.PLAYER_STATUS_PLAYING)
                    {
                    // Only the label changes here; the buttons and the timer are left as they are.
                    State = EPLAYER_STATUS.PLAYER_STATUS_PLAYING;
                    }

                if (WaveFile != null)
                    {
                    // The slider's range is in data bytes, so every slider value is a byte offset
                    // into the recording.
                    PART_TrackSlider.Maximum = WaveFile.DataLength;

                    // set the duration label
                    PART_DurationTimeLabel.Text = (WaveFile.DurationTime.Hours > 0) ? WaveFile.DurationTime.ToString(@"hh\:mm\:ss") : WaveFile.DurationTime.ToString(@"mm\:ss");

                    // calculate elapsed time
                    PlayerTime += (int)PlayerTimer.Interval + (int)(PlayerTimer.Interval * 0.10);
                    TimeSpan elapsedTime = new TimeSpan(0, 0, 0, 0, PlayerTime);
                    PART_ElapsedTimeLabel.Text = (elapsedTime.Hours > 0) ? elapsedTime.ToString(@"hh\:mm\:ss") : elapsedTime.ToString(@"mm\:ss");

                    // calculate bytes from time
                    long _byteSize = WaveFile.CalculateBytesFromLength(PlayerTime * 0.001f);

                    // Goes through ChangeTrackSlide so that following playback does not trigger
                    // the seek handler.
                    ChangeTrackSlide(_byteSize);

                    // if something went wrong - muted sound and state not ready
                    if (AudioOutDevice != null && _byteSize < WaveFile.DataLength)
                        {
                        // A device with nothing left to play while the data end is still ahead
                        // means playback has outrun the download.
                        if (AudioOutDevice.BytesBuffered == 0)
                            {
                            OnStatusNotReady();
                            // For GSM the code scales buffered positions by 5 to compare them with
                            // slider positions, which count data bytes.
                            if (ActiveAudioCodec is GSM)
                                {
                                if (WaveFile.DataLength > (WaveFile.BufferedDataStart * 5 + WaveFile.BufferedDataSize * 5))
                                    {
                                    // With start 0 and size 1000, the buffered end in slider units
                                    // is 5000. The check compares DataLength / 5 against 1000
                                    // before jumping; otherwise the recording counts as ended.
                                    if ((WaveFile.DataLength / 5) > (WaveFile.BufferedDataStart + WaveFile.BufferedDataSize))
                                        {
                                        // Setting Value directly, not through ChangeTrackSlide,
                                        // raises ValueChanged and so runs the seek handler. E.g.
                                        // (0 + 1000) * 5 + 65 + 1 = 5066, and 5066 / 5 = 1013 lies
                                        // past the buffered end of 1000, so the handler starts a
                                        // new request from there.
                                        PART_TrackSlider.Value = WaveFile.BufferedDataStart * 5 + WaveFile.BufferedDataSize * 5 + FrameSize + 1;
                                        }
                                    else
                                        {
                                        OnStatusEnded();
                                        }
                                    }
                                }
                            else
                                {
                                if (WaveFile.DataLength > (WaveFile.BufferedDataStart + WaveFile.BufferedDataSize))
                                    {
                                    // Same jump without scaling: with start 0 and size 1000 the
                                    // slider goes to 1001, just outside the buffer, and the seek
                                    // handler requests the rest.
                                    PART_TrackSlider.Value = WaveFile.BufferedDataStart + WaveFile.BufferedDataSize + 1;
                                    }
                                }
                            }
                        }

                    if (WaveFile == null || (WaveFile.DataLength <= _byteSize))
                        {
                        OnStatusStopped();
                        }
                    }
            }),DispatcherPriority.Send);
            }

        /// <summary>
        /// Maps a status to a localized label. Ended shows the same "Ready" as stopped, and any
        /// other value clears the label.
        /// </summary>
        private void ChangePlayerState (EPLAYER_STATUS status)
            {
            string lbl = string.Empty;
            switch (status)
                {
                case EPLAYER_STATUS.PLAYER_STATUS_NOT_READY:
                    lbl = I18N._("Buffering");
                    break;
                case EPLAYER_STATUS.PLAYER_STATUS_READY_STOPPED:
                    lbl = I18N._("Ready");
                    break;
                case EPLAYER_STATUS.PLAYER_STATUS_PLAYING:
                    lbl = I18N._("Playing");
                    break;
                case EPLAYER_STATUS.PLAYER_STATUS_PAUSED:
                    lbl = I18N._("Paused");
                    break;
                case EPLAYER_STATUS.PLAYER_STATUS_ENDED:
                    lbl = I18N._("Ready");
                    break;
                default:
                    break;
                }

            PART_PlayerLabelText.Text = lbl;
            }

        /// <summary>
        /// Full reset after a stop, the end of a file, or a close. State becomes READY_STOPPED
        /// before the device and the wave are dropped, so the seek handler ignores slider changes
        /// from then on. UpdateBufferTrack, queued last, sees WaveFile null and collapses the
        /// buffer bar.
        /// </summary>
        private void OnStatusStopped ()
            {
            // toggle buttons display
            PART_PlayBtn.Visibility = System.Windows.Visibility.Visible;
            PART_PauseBtn.Visibility = System.Windows.Visibility.Hidden;

            // set slider value/max/min
            ChangeTrackSlide((long)PART_TrackSlider.Minimum);
            PART_TrackSlider.Maximum = 0;

            PART_ElapsedTimeLabel.Text = string.Empty;

            // stop timer
            PlayerTimerControl(false);

            // set status
            State = EPLAYER_STATUS.PLAYER_STATUS_READY_STOPPED;

            // dispose
            DisposeAudioAndWave();

            // clean memory
            CleanMemory();

            UpdateBufferTrack();
            }

        /// <summary>
        /// Ending a file takes the same path as stopping it.
        /// </summary>
        private void OnStatusEnded ()
            {
            OnStatusStopped();
            }

        /// <summary>
        /// Pausing only stops the timer and the display; the caller pauses the device itself.
        /// </summary>
        private void OnStatusPaused ()
            {
            PART_PlayBtn.Visibility = System.Windows.Visibility.Visible;
            PART_PauseBtn.Visibility = System.Windows.Visibility.Hidden;
            PlayerTimerControl(false);
            State = EPLAYER_STATUS.PLAYER_STATUS_PAUSED;
            }

        /// <summary>
        /// Locks on the timer so the UI thread and the network callbacks cannot start it twice.
        /// Checking Enabled first keeps Elapsed subscribed at most once; the handler is removed on
        /// stop and added again on start.
        /// </summary>
        private void PlayerTimerControl (bool start)
            {
            lock (PlayerTimer)
                {
                if (!start)
                    {
                    if (PlayerTimer.Enabled == true)
                        {
                        PlayerTimer.Stop();
                        PlayerTimer.Enabled = false;
                        PlayerTimer.Elapsed -= new ElapsedEventHandler(PlayerTimer_Tick);
                        }
                    }
                else
                    {
                    if (PlayerTimer.Enabled == false)
                        {
                        PlayerTimer.Start();
                        PlayerTimer.Enabled = true;
                        PlayerTimer.Elapsed += new ElapsedEventHandler(PlayerTimer_Tick);
                        }
                    }
                }
            }

        /// <summary>
        /// Starts the tick timer; the device is resumed by the caller where one exists.
        /// </summary>
        private void OnStatusPlaying ()
            {
            PART_PlayBtn.Visibility = System.Windows.Visibility.Hidden;
            PART_PauseBtn.Visibility = System.Windows.Visibility.Visible;
            PlayerTimerControl(true);
            State = EPLAYER_STATUS.PLAYER_STATUS_PLAYING;
            }

        /// <summary>
        /// Stops the timer so the elapsed time does not run on while the output has nothing to
        /// play.
        /// </summary>
        private void OnStatusNotReady ()
            {
            PART_PlayBtn.Visibility = System.Windows.Visibility.Visible;
            PART_PauseBtn.Visibility = System.Windows.Visibility.Hidden;
            PlayerTimerControl(false);
            State = EPLAYER_STATUS.PLAYER_STATUS_NOT_READY;
            }

        /// <summary>
        /// Detaches the seek handler around the assignment, so a value set by code moves the slider
        /// without making a request.
        /// </summary>
        private void ChangeTrackSlide (long value)
            {
            PART_TrackSlider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(PART_TrackSlider_ValueChanged);
            PART_TrackSlider.Value = (double)value;
            PART_TrackSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(PART_TrackSlider_ValueChanged);
            }

        /// <summary>
        /// Runs when the user moves the slider, or when the tick code sets Value directly. It does
        /// nothing while stopped. Otherwise it stops the timer and recomputes PlayerTime from the
        /// new position. If the scaled position lies inside the downloaded range, it replays from
        /// DataChunk on a new device. If not, it drops the download and requests the file again
        /// from a byte offset.
        /// </summary>
        private void PART_TrackSlider_ValueChanged (object sender, RoutedPropertyChangedEventArgs<double> e)
            {
            if (this.State != EPLAYER_STATUS.PLAYER_STATUS_READY_STOPPED)
                {
                PlayerTimerControl(false);

                if (WaveFile != null)
                    {
                    // CalculateWaveLength's result times 1000 gives the new PlayerTime in
                    // milliseconds.
                    PlayerTime = WaveFile.CalculateWaveLength((long)(PART_TrackSlider.Value / FrameSize * FrameSize)) * 1000;
                    }

                // The position, divided by 5 for GSM, must lie within [BufferedDataStart,
                // BufferedDataStart + BufferedDataSize) to be replayed without downloading again.
                if (WaveFile != null && WaveFile.DataChunk != null && 
                   (WaveFile.BufferedDataStart + WaveFile.BufferedDataSize) > (int)(PART_TrackSlider.Value / (ActiveAudioCodec is GSM ? 5 : 1)) &&
                    WaveFile.BufferedDataStart <= (int)(PART_TrackSlider.Value / (ActiveAudioCodec is GSM ? 5 : 1)))
                    {
                    if (AudioOutDevice != null)
                        {
                        // play selected
                        Dispatcher.BeginInvoke
                        (new Action(() =>
                        {
                            // The lock holds off ReadCallBack, which spins on TryEnter over the
                            // same device before writing, while the device is replaced.
                            lock (AudioOutDevice)
                                {
                                // The old device and its queued audio are dropped, and a new one
                                // is made on the first output device with the file's rate and
                                // channels and the current volume.
                                DisposeAudio();

                                CleanMemory();

                                AudioOutDevice device = AudioOut.Devices[0];
                                // create device
                                AudioOutDevice = new AudioOut(device, WaveFile.SampleRate, 16, WaveFile.Channels);
                                // set volume scale for output
                                AudioOutDevice.Volume = Volume;
                                // BufferingStateChanged is subscribed through the AudioOut class,
                                // not the instance; DisposeAudio removes the subscription again.
                                AudioOut.BufferingStateChanged += new EventHandler<LumiSoft.Net.EventArgs<bool>>(AudioOut_BufferingStateChanged);

                                // (Start = FrameSize * Time / OneBlockMillis) <- Hardcoded frame size
                                int offset = (int)((int)PART_TrackSlider.Value / (ActiveAudioCodec is GSM ? 5 : 1) / FrameSize) * FrameSize;

                                // Takes the bytes from the offset up to the end of the buffered
                                // range; DataChunk is indexed by absolute data position, so Skip
                                // uses the offset directly.
                                IEnumerable<byte> fromData = WaveFile.DataChunk.Skip(offset).
                                    Take(WaveFile.BufferedDataSize + WaveFile.BufferedDataStart - (int)(PART_TrackSlider.Value / (ActiveAudioCodec is GSM ? 5 : 1)));

                                using (Stream audioStream = new MemoryStream(fromData.ToArray()))
                                    {
                                    // read recodring and play
                                    byte[] myBuffer = new byte[260];
                                    // Feeds the buffered bytes to the device in 260-byte pieces,
                                    // the same size the network reads use.
                                    while (true)
                                        {
                                        int count = audioStream.Read(myBuffer, 0, myBuffer.Length);
                                        if (count <= 0)
                                            {
                                            break;
                                            }
                                        byte[] buffer = myBuffer;
                                        // Data that is not 16-bit is treated as encoded and goes
                                        // through the active codec before output.
                                        if (WaveFile.BitsPerSample != 16)
                                            {
                                            // encoded data
                                            buffer = ActiveAudioCodec.Decode(myBuffer, 0, count);
                                            }

                                        if (AudioOutDevice != null)
                                            {
                                            AudioOutDevice.WriteBuffered(buffer, 0, buffer.Length);
                                            }
                                        }
                                    }

                                // Start the timer if the last type is gsm
                                if (ActiveAudioCodec is GSM)
                                    {
                                    // Only a GSM replay restarts the timer here.
                                    PlayerTimerControl(true);

                                    }
                                }
                        }),DispatcherPriority.Send);
                        }
                    }
                else 
                    {
                    // Leaving the buffered range makes the running download useless, so it is
                    // closed before a new one starts.
                    DisposeRequestState();

                    // unplayed - pull
                    if (AudioOutDevice != null)
                        {
                        AudioOutDevice.Flush();
                        }

                    // The old DataChunk is released before a new full-length one is allocated. If
                    // the allocation fails, the catch leaves DataChunk null, and ReadCallBack then
                    // skips copying.
                    CleanMemory();

                    if (WaveFile != null)
                        {
                        try
                            {
                            WaveFile.DataChunk = null;
                            WaveFile.DataChunk = new byte[WaveFile.DataLength];
                            // The new buffered range starts at the scaled slider position and is
                            // empty until ReadCallBack appends data.
                            WaveFile.BufferedDataStart = (int)(PART_TrackSlider.Value / (ActiveAudioCodec is GSM ? 5 : 1));
                            WaveFile.BufferedDataSize = 0;
                            }
                        catch
                            {
                            // we should leave it here because requests won't use this bytes anyway, hope there will be no memory issues here
                            }
                        }

                    // If less than one frame is left after the scaled position, there is nothing
                    // left to request, so the file ends.
                    if (WaveFile == null || WaveFile.DataLength / (ActiveAudioCodec is GSM ? 5 : 1) - (int)PART_TrackSlider.Value / (ActiveAudioCodec is GSM ? 5 : 1) < FrameSize)
                        {
                        OnStatusEnded();
                        }
                    else
                        {
                        // The request offset skips the 60-byte header and rounds down to a frame.
                        // For GSM at 6600: 1320 - 60 = 1260, 1260 / 65 = 19, and 60 + 19 * 65 =
                        // 1295. For PCM at 1000: 940 / 64 = 14, and 60 + 896 = 956. Any value
                        // under 60 uses 60.
                        int range = 0;
                        if ((int)PART_TrackSlider.Value < 60)
                            {
                            range = 60;
                            }
                        else
                            {
                            range = 60 + (int)(((int)PART_TrackSlider.Value / (ActiveAudioCodec is GSM ? 5 : 1) - 60) / FrameSize) * FrameSize;
                            }

                        // Because AudioOutDevice and WaveFile are still set, RespCallback reads
                        // 260-byte chunks for this request instead of a new header.
                        if (RequestType == EREQUEST_TYPE.HTTP_REQUEST)
                            {
                            StartHttpRequest(CurrentURL, range);
                            }
                        else
                            {
                            StartFtpRequest(CurrentURL, range);
                            }
                        }

                    }
                }
            }

        /// <summary>
        /// Toggles between paused and playing by pausing or resuming the existing device. In any
        /// other state it replays the recording selected in the list.
        /// </summary>
        private void PlayClick (object sender, EventArgs e)
            {
            if (this.State == EPLAYER_STATUS.PLAYER_STATUS_PAUSED)
                {
                if (AudioOutDevice != null)
                    {
                    AudioOutDevice.Resume();
                    }

                OnStatusPlaying();
                }
            else if (this.State == EPLAYER_STATUS.PLAYER_STATUS_PLAYING)
                {
                if (AudioOutDevice != null)
                    {
                    AudioOutDevice.Pause();
                    }

                OnStatusPaused();
                }
            else
                {
                // Passes the list itself as sender, because OnRecordListClick only acts when the
                // sender is a ListView.
                OnRecordListClick(Part_RecordsList, null);
                }
            }

        #endregion

        #region Hook commands

        private void InitCommandsHook ()
            {
            }

        #endregion

        #region Events

        /// <summary>
        /// Raised by SelectRecord with the recording's URL; selecting a recording does not start
        /// playback in this window by itself.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnPlayRecord;

        #endregion

        #region AudioOut

        /// <summary>
        /// 65 when the active codec is GSM (Convert.ToInt32(true) is 1), otherwise 64; used to
        /// align replay and request offsets.
        /// </summary>
        private int FrameSize
            {
            get { return 64 + Convert.ToInt32(ActiveAudioCodec is GSM); }
            }

        /// <summary>
        /// Raised by the audio library on its own thread, so the handling is queued on the
        /// dispatcher. A true value marks the player not ready and stops the timer. A false value
        /// resumes Playing, but only from NotReady, so a pause is kept. The value is stored for the
        /// tick handler.
        /// </summary>
        private void AudioOut_BufferingStateChanged (object sender, LumiSoft.Net.EventArgs<bool> e)
            {
            Dispatcher.BeginInvoke(new Action(() =>
                {
                if (e.Value)
                    {
                    // buffering done
                    OnStatusNotReady();
                    }
                else
                    {
                    if (this.State == EPLAYER_STATUS.PLAYER_STATUS_NOT_READY)
                        {
                        // play
                        OnStatusPlaying();
                        }
                    }
                 BufferingState = e.Value;
            }), DispatcherPriority.Send);
            }

        #endregion
        #region Window

        /// <summary>
        /// Closing is cancelled, so the window is only hidden and ShowPlaybackWindow can show it
        /// again. Playback is stopped first, so State is READY_STOPPED and resetting the slider
        /// afterwards does not start a request. The window position is saved to settings for the
        /// next show.
        /// </summary>
        private void BrowserWindow_Closing (object sender, System.ComponentModel.CancelEventArgs e)
            {
            e.Cancel = true;

            OnStatusStopped();
            PART_DurationTimeLabel.Text = string.Empty;

            Records = null;

            GalroliaSettings.Default.BrowserPosX = this.Left;
            GalroliaSettings.Default.BrowserPosY = this.Top;

            GalroliaSettings.Default.Save();

            Hide();

            this.PART_TrackSlider.Value = 0;

            DisposeAudioAndWave();
            CleanMemory();
            }

        /// <summary>
        /// Calls ProcessSize.SetProcessWorkingSetSize with -1 for both limits on the current
        /// process; the Win32 function of that name trims the working set when given those values.
        /// </summary>
        private static void CleanMemory ()
            {
            IntPtr pHandle = ProcessSize.GetCurrentProcess();
            ProcessSize.SetProcessWorkingSetSize(pHandle, -1, -1);
            }

        /// <summary>
        /// Dropping WaveFile as well as the device means the next response is parsed as a new file
        /// header.
        /// </summary>
        private void DisposeAudioAndWave ()
            {
            DisposeAudio();

            if (WaveFile != null)
                {
                WaveFile = null;
                }
            }

        /// <summary>
        /// The lock waits for a replay still filling the device. The unsubscribe must match the
        /// subscribe made when the device was created, or old windows' handlers would keep
        /// receiving events. Errors during disposal are swallowed, and in that case the field is
        /// not nulled.
        /// </summary>
        private void DisposeAudio ()
            {
            if (AudioOutDevice != null)
                {
                lock (AudioOutDevice)
                    {
                    try
                        {
                        AudioOut.BufferingStateChanged -= new EventHandler<LumiSoft.Net.EventArgs<bool>>(AudioOut_BufferingStateChanged);

                        AudioOutDevice.Dispose();
                        AudioOutDevice = null;
                        }
                    catch
                        {
                        }
                    }
                }
            }

        private void SaveClick(object sender, RoutedEventArgs e)
            {
            if (sender is Button)
                {
                Recording rec = (sender as Button).DataContext as Recording;
                if (rec != null)
                    {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    if (GetURLType(rec.Filepath) == EREQUEST_TYPE.HTTP_REQUEST)
                        {
                        p.StartInfo.FileName = rec.Filepath + "&session_id=" + Records.SessionId;
                        }
                    else
                        {
                        p.StartInfo.FileName = rec.Filepath.Replace("ftp://", "ftp://" + Uri.EscapeDataString(GalroliaSettings.Default.FtpLogin) + ":" + Uri.EscapeDataString(GalroliaSettings.Default.FtpPassword) + "@");
                        }
                    p.StartInfo.UseShellExecute = true;

                    Uri target;
                    if (Uri.TryCreate(p.StartInfo.FileName, UriKind.Absolute, out target) &&
                        (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps || target.Scheme == Uri.UriSchemeFtp))
                        {
                        p.Start();
                        }
                    }
                }
            }

        /// <summary>
        /// The value is kept for devices created later and applied at once to the current one.
        /// </summary>
        private void VolumeSliderChanged (object sender, RoutedEventArgs e)
            {
            Volume = (int)PART_VolumeSlider.Value;

            if (AudioOutDevice != null)
                {
                AudioOutDevice.Volume = Volume;
                }
            }

        private void PausePlayClick(object sender, RoutedEventArgs e)
            {
            PlayClick(sender, null);
            }

        /// <summary>
        /// Besides the reset, drops the running download and the wave; DisposeAudioAndWave repeats
        /// what OnStatusStopped already did and finds nothing left.
        /// </summary>
        private void StopClick(object sender, RoutedEventArgs e)
            {
            OnStatusStopped();
            DisposeRequestState();
            DisposeAudioAndWave();
            }

        /// <summary>
        /// Ignores events from any sender other than the list itself.
        /// </summary>
        private void OnRecordListClick (object sender, RoutedEventArgs e)
            {
            //we need to test the sender, as the selectionchanged event is bubbling
            if (sender is ListView)
                {
                Recording rec = (sender as ListView).SelectedItem as Recording;
                if (rec != null)
                    {
                    SelectRecord(rec);
                    }
                }
            }

        /// <summary>
        /// Fills the information panel from the recording's properties and raises OnPlayRecord.
        /// HTTP URLs carry session_id from Records, so Records must already be set. Nothing happens
        /// on a null record, and the event is skipped if nobody subscribes.
        /// </summary>
        private void SelectRecord (Recording record)
            {
            if (record != null)
                {
                PART_LabelText.Text = I18N._("Recording") + " " + record.Number;

                Part_InfoDate.Text = record.Properties.Date;
                Part_InfoStartTime.Text = record.Properties.Time;
                Part_InfoDuration.Text = record.Properties.RecDuration;
                Part_InfoName.Text = record.Properties.ClipName;
                Part_InfoNumber.Text = record.Properties.ClipNumber;
                Part_InfoDialedName.Text = record.Properties.DialName;
                Part_InfoDialedNumber.Text = record.Properties.DialNumber;

                if (OnPlayRecord != null)
                    {
                    if (GetURLType(record.Filepath) == EREQUEST_TYPE.HTTP_REQUEST)
                        {
                        OnPlayRecord(this, new DataEventArgs<string>(record.Filepath + "&session_id=" + Records.SessionId));
                        }
                    else
                        {
                        OnPlayRecord(this, new DataEventArgs<string>(record.Filepath));
                        }
                    }
                }
            }
        #endregion

        #region Public Methods

        /// <summary>
        /// The request and the device are dropped first, so the new response is read as a fresh
        /// header. OnStatusPlaying starts the timer before any data arrives; until WaveFile exists
        /// the tick only sets the label. The URL's scheme decides between HTTP and FTP.
        /// </summary>
        public void PlayPath (string path)
            {
            DisposeRequestState();
            DisposeAudioAndWave();

            PlayerTime = 0;

            OnStatusPlaying();

            CurrentURL = path;
            if (RequestType == EREQUEST_TYPE.HTTP_REQUEST)
                {
                StartHttpRequest(CurrentURL);
                }
            else
                {
                StartFtpRequest(CurrentURL);
                }
            }

        /// <summary>
        /// Closing a visible window only hides it, because Closing is cancelled. Dispatcher
        /// processing is turned off while the setup is queued at Background priority, so the queued
        /// work runs after processing resumes.
        /// </summary>
        public void ShowPlaybackWindow (string title, int width, int height, RecordingsCollection recordings)
            {
            if (IsVisible)
                {
                // close it first
                this.Close();
                }

            // we will block the dispatcher queue until the record window is loaded
            DispatcherProcessingDisabled _disableProcessing = Dispatcher.DisableProcessing();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Title = title;
                Records = recordings;

                if (width > 0)
                    {
                    Width = width;
                    }

                if (height > 0)
                    {
                    Height = height;
                    }
                else
                    {
                    // With no height given, the height grows by 32 per recording beyond the first:
                    // three recordings give 300 + 64 = 364.
                    Height = 300 + (32 * (recordings.Recording.Count() - 1));
                    }

                Part_RecordsList.ItemsSource = recordings.Recording;

                // A stored coordinate of -1000 means none is saved, and the window is centred on
                // the primary screen instead.
                if (GalroliaSettings.Default.BrowserPosX != -1000)
                    {
                    Left = GalroliaSettings.Default.BrowserPosX;
                    }
                else
                    {
                    Left = SystemParameters.PrimaryScreenWidth / 2 - Width / 2;
                    }

                if (GalroliaSettings.Default.BrowserPosY != -1000)
                    {
                    Top = GalroliaSettings.Default.BrowserPosY;
                    }
                else
                    {
                    Top = SystemParameters.PrimaryScreenHeight / 2 - Height / 2;
                    }

                // show it
                ShowWindow(false);

                Focus();
                Activate();

                // Selects the first recording in the list once the window is shown.
                Part_RecordsList.SelectedIndex = 0;
            }), DispatcherPriority.Background);
            _disableProcessing.Dispose();
            }

        /// <summary>
        /// Queued at Background priority with processing disabled, like ShowPlaybackWindow. In
        /// dialog mode ShowDialog blocks until the window closes, so Topmost and Activate run only
        /// afterwards.
        /// </summary>
        public void ShowWindow (bool dialogMode)
            {
            DispatcherProcessingDisabled _disableProcessing = Dispatcher.DisableProcessing();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (dialogMode)
                    {
                    ShowDialog();
                    }
                else
                    {
                    Show();
                    }
                Topmost = GalroliaSettings.Default.KeepOnTop;
                Activate();
            }), DispatcherPriority.Background);
            _disableProcessing.Dispose();
            }

        #endregion

        /// <summary>
        /// Maps the downloaded byte range onto the slider's pixel width. E.g. with width 300,
        /// DataLength 60000 and a GSM range starting at 2000 with size 4000, the step is 0.005, so
        /// the bar starts at 0.005 * 2000 * 5 = 50 and is 100 wide. With no file, the bar shrinks
        /// to 1 pixel at the left.
        /// </summary>
        void UpdateBufferTrack ()
            {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (WaveFile != null)
                    {
                    double offset = 0;
                    double width = 0;

                    double track_width = PART_TrackSlider.Width;

                    Thickness margin = PART_BufferTrack.Margin;

                    double increment = (double)track_width / WaveFile.DataLength;

                    offset = increment * WaveFile.BufferedDataStart * (ActiveAudioCodec is GSM ? 5 : 1);
                    width = increment * WaveFile.BufferedDataSize * (ActiveAudioCodec is GSM ? 5 : 1);

                    margin.Left = offset;
                    PART_BufferTrack.Margin = margin;

                    PART_BufferTrack.Width = width;
                    }
                else
                    {
                    Thickness margin = PART_BufferTrack.Margin;

                    margin.Left = 0;
                    PART_BufferTrack.Margin = margin;

                    PART_BufferTrack.Width = 1;
                    }
            }), DispatcherPriority.Send);
            }

        #region HTTP Download

        /// <summary>
        /// Runs on a pool thread when the server answers, and keeps the state in RequestStatus so
        /// DisposeRequestState can close it. If no device and no wave exist, it reads 60 header
        /// bytes first; otherwise it reads 260-byte data chunks. Failures are only logged. For HTTP
        /// the URI is logged up to its path, which leaves out the query with the session id.
        /// </summary>
        private void RespCallback(IAsyncResult asyncResult)
            {
            // this event will exit when Web responce is received
            RequestState myRequestState = (RequestState)asyncResult.AsyncState;

            RequestStatus = myRequestState;

            WebRequest wReq = myRequestState.Request;
            try
                {
                // End the Asynchronus response.
                WebResponse wResp = wReq.EndGetResponse(asyncResult);
                // Start reading data from the response stream.
                Stream ReponseStream = wResp.GetResponseStream();

                myRequestState.ResponseStream = ReponseStream;
                myRequestState.Response = wResp;

                IAsyncResult Result;
                // Start the asynchronous read - this is the initial description of the file, we cannot change this chunk size
                if (AudioOutDevice == null && WaveFile == null)
                    {
                    Result = ReponseStream.BeginRead(myRequestState.BufferRead, 0, 60, new AsyncCallback(ReadCallBack), myRequestState);
                    }
                else
                    {
                    Result = ReponseStream.BeginRead(myRequestState.BufferRead, 0, 260, new AsyncCallback(ReadCallBack), myRequestState);
                    }
                }
            catch (Exception ex)
                {
                if (wReq is FtpWebRequest)
                    {
                    CLogger.WriteLog(ELogLevel.ERROR, string.Format("RecordPlayBackWindow::RespCallback=>{0} on {1}", ex.Message, ((FtpWebRequest)wReq).RequestUri));
                    }
                else
                    {
                    CLogger.WriteLog(ELogLevel.ERROR, string.Format("RecordPlayBackWindow::RespCallback=>{0} on {1}", ex.Message, ((HttpWebRequest)wReq).Address.GetLeftPart(UriPartial.Path)));
                    }
                }
            }

        /// <summary>
        /// Handles each completed read on a pool thread. If the player was stopped, or the stream
        /// has ended (a read of 0), the request is closed. The first read of a new file builds the
        /// header, the codec and the device, and the header bytes are neither stored nor played.
        /// Later reads are appended after the buffered range, decoded if needed and queued for
        /// output. Every path that continues issues the next 260-byte read, chaining the download
        /// until the end.
        /// </summary>
        private void ReadCallBack(IAsyncResult asyncResult)
            {
            try
                {
                RequestState myRequestState = null;

                // this event will exit when Web responce is received
                Stream responseStream = null;

                myRequestState = (RequestState)asyncResult.AsyncState;

                RequestStatus = myRequestState;

                responseStream = myRequestState.ResponseStream;

                if (State != EPLAYER_STATUS.PLAYER_STATUS_READY_STOPPED)
                    { 
                    int read = 0;
                    // Read the response into a 'Stream' object.
                    read = responseStream.EndRead(asyncResult);
                    // Continue reading data until we come to the end of the stream.
                    if (read > 0)
                        {
                        // init dictionary
                        if (AudioOutDevice == null && WaveFile == null)
                            {
                            // Initilaize GSM file
                            int channels = BitConverter.ToInt16(myRequestState.BufferRead, 22);
                            // Channels come from offset 22 and the sample rate from offset 24 of
                            // the header bytes.
                            int samplerate = BitConverter.ToInt32(myRequestState.BufferRead, 24);
                            // The 16-bit value at offset 34 chooses the codec: zero selects GSM,
                            // and any other value selects PCMA.
                            int codec = BitConverter.ToInt16(myRequestState.BufferRead, 34);

                            // Init the WAVEformat
                            WaveFile = new WaveFileHeader(myRequestState.Response.ContentLength, samplerate, codec, channels);

                            if (codec == 0)
                                {
                                // GSM
                                ActiveAudioCodec = new GSM();
                                }
                            else
                                {
                                // G711A
                                ActiveAudioCodec = new PCMA();
                                }

                            // init memory for the recording to fit in - array initialization
                            try
                                {
                                // The array spans the whole response length, so seeks can place
                                // data at absolute positions. If the allocation fails, DataChunk
                                // stays null and later chunks are played without being stored.
                                WaveFile.DataChunk = new byte[myRequestState.Response.ContentLength];
                                WaveFile.BufferedDataSize = 0;
                                WaveFile.BufferedDataStart = 0;
                                }
                            catch
                                {
                                // we should leave it here because requests won't use this bytes anyway, hope there will be no memory issues here
                                }

                            // Without an output device, AudioOutDevice stays null, and later
                            // writes fail and are logged.
                            if (AudioOut.Devices != null && AudioOut.Devices.Length > 0 && AudioOut.Devices[0] != null)
                                {
                                AudioOutDevice device = AudioOut.Devices[0];
                                AudioOutDevice = new AudioOut(device, samplerate, 16, channels);
                                AudioOutDevice.Volume = Volume;

                                AudioOut.BufferingStateChanged += new EventHandler<LumiSoft.Net.EventArgs<bool>>(AudioOut_BufferingStateChanged);
                                }

                            IAsyncResult Andys = responseStream.BeginRead(myRequestState.BufferRead, 0, 260, new AsyncCallback(ReadCallBack), myRequestState);
                            return;
                            }

                        // Fill the buffer
                        if (WaveFile != null && WaveFile.DataChunk != null)
                            {
                            try
                                {
                                // Appends at BufferedDataStart + BufferedDataSize; a copy that
                                // would run past the array throws and is ignored.
                                Buffer.BlockCopy(myRequestState.BufferRead, 0, WaveFile.DataChunk, WaveFile.BufferedDataStart + WaveFile.BufferedDataSize, read);
                                WaveFile.BufferedDataSize += read;
                                }
                            catch
                                {
                                // we should leave it here because regular reading thread won't be enough
                                }
                            }

                        UpdateBufferTrack();

                        // The next blocks are adding the data stream buffering stream
                        // process data and write to directsound device
                        byte[] buffer = myRequestState.BufferRead;
                        if (WaveFile.BitsPerSample != 16)
                            {
                            // encoded data
                            buffer = ActiveAudioCodec.Decode(myRequestState.BufferRead, 0, read);
                            }

                        try
                            {
                            // Waits until no replay holds the device lock and then releases it at
                            // once, so a write does not overlap a device swap. If AudioOutDevice
                            // is null, TryEnter throws; the catch logs it and the next read is
                            // still issued.
                            while (!System.Threading.Monitor.TryEnter(AudioOutDevice)) // Do it with spinner!!
                                {
                                System.Diagnostics.Debug.WriteLine(string.Format("Write Audio Buffer Blocked! - waiting for release"));
                                }
                            System.Threading.Monitor.Exit(AudioOutDevice);

                            // While a request is active, these loops wait for a disposed or
                            // missing device to be replaced.
                            while (AudioOutDevice != null && RequestStatus != null && AudioOutDevice.IsDisposed)
                                {
                                System.Diagnostics.Debug.WriteLine(string.Format("Disposed!"));
                                }

                            while (AudioOutDevice == null && RequestStatus != null)
                                {
                                System.Diagnostics.Debug.WriteLine(string.Format("Nulled!"));
                                }

                            // write buffered data
                            if (AudioOutDevice != null)
                                {
                                AudioOutDevice.WriteBuffered(buffer, 0, buffer.Length);

                                // The timer is started when data is written and it is not running,
                                // unless the user has paused.
                                if (!PlayerTimer.Enabled && State != EPLAYER_STATUS.PLAYER_STATUS_PAUSED)
                                    {
                                    PlayerTimerControl(true);
                                    }
                                }
                            }
                        catch (Exception ex)
                            {
                            System.Diagnostics.Debug.WriteLine(string.Format("No audio : {0}", ex.Message));
                            }

                        IAsyncResult Result = responseStream.BeginRead(myRequestState.BufferRead, 0, 260, new AsyncCallback(ReadCallBack), myRequestState);
                        }
                    else
                        {
                        DisposeRequestState();
                        }
                    }
                else
                    {
                    DisposeRequestState();
                    }
                }
            catch (Exception ex)
                {
                // Any failure, including a closed stream after DisposeRequestState, ends the
                // download.
                System.Diagnostics.Debug.WriteLine(string.Format("No audio response : {0}", ex.Message));
                DisposeRequestState();
                }
            }

        /// <summary>
        /// Locks on the current state, closes the stream, aborts the request and closes the
        /// response, then clears the field. If any step throws, the error is swallowed and
        /// RequestStatus keeps its old value.
        /// </summary>
        private void DisposeRequestState ()
            {            
            if (RequestStatus != null)
                {
                lock (RequestStatus)
                    {
                    // close pointers
                    try
                        {
                        RequestStatus.ResponseStream.Close();
                        RequestStatus.ResponseStream.Dispose();
                        RequestStatus.Request.Abort();

                        // have to close, but not dispose, can't dispose here
                        RequestStatus.Response.Close();

                        RequestStatus = null;
                        }
                    catch
                        {
                        }
                    }
                }
            }

        /// <summary>
        /// Opens a non-keep-alive request for the whole file; RespCallback continues on a pool
        /// thread.
        /// </summary>
        private void StartHttpRequest (string url)
            {
            if (!string.IsNullOrEmpty(url))
                {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                webRequest.KeepAlive = false;

                RequestState myRequestState = new RequestState();
                myRequestState.Request = webRequest;

                IAsyncResult Result = webRequest.BeginGetResponse(new AsyncCallback(RespCallback), myRequestState);
                }
            }

        private void StartHttpRequest (string url, int range)
            {
            if (!string.IsNullOrEmpty(url))
                {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                // Asks the server for data from this byte offset to the end; used for seeks past
                // the buffer.
                webRequest.AddRange(range);
                webRequest.KeepAlive = false;

                RequestState myRequestState = new RequestState();
                myRequestState.Request = webRequest;

                IAsyncResult Result = webRequest.BeginGetResponse(new AsyncCallback(RespCallback), myRequestState);
                }
            }

        /// <summary>
        /// An FTP download without an offset starts at byte 0.
        /// </summary>
        private void StartFtpRequest (string url)
            {
            if (!string.IsNullOrEmpty(url))
                {
                StartFtpRequest(url, 0);
                }
            }

        private void StartFtpRequest (string url, long range)
            {
            if (!string.IsNullOrEmpty(url))
                {
                FtpWebRequest webRequest = (FtpWebRequest)WebRequest.Create(url);
                webRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                // The FTP offset plays the same role as the HTTP range, and the login comes from
                // the application settings.
                webRequest.ContentOffset = range;
                webRequest.KeepAlive = false;
                webRequest.Credentials = new NetworkCredential(GalroliaSettings.Default.FtpLogin, GalroliaSettings.Default.FtpPassword);

                RequestState myRequestState = new RequestState();
                myRequestState.Request = webRequest;

                IAsyncResult Result = webRequest.BeginGetResponse(new AsyncCallback(RespCallback), myRequestState);
                }
            }

        /// <summary>
        /// Only an absolute URI with the http scheme counts as HTTP; anything else, including https
        /// or an unparsable string, is treated as FTP.
        /// </summary>
        public static EREQUEST_TYPE GetURLType (string url)
            {
            Uri parsedUri;
            return (Uri.TryCreate(url, UriKind.Absolute, out parsedUri) && parsedUri.Scheme == Uri.UriSchemeHttp) ? EREQUEST_TYPE.HTTP_REQUEST : EREQUEST_TYPE.FTP_REQUEST;
            }
        #endregion

        /// <summary>
        /// Applies the same rule as GetURLType to CurrentURL, so it picks the protocol for PlayPath
        /// and for seek requests.
        /// </summary>
        EREQUEST_TYPE RequestType
            {
            get
                {
                Uri parsedUri;
                EREQUEST_TYPE retV = EREQUEST_TYPE.FTP_REQUEST;
                if (Uri.TryCreate(CurrentURL, UriKind.Absolute, out parsedUri) && parsedUri.Scheme == Uri.UriSchemeHttp)
                    {
                    retV = EREQUEST_TYPE.HTTP_REQUEST;
                    }

                return retV;
                }
            }

        EPLAYER_STATUS State
            {
            get
                {
                return Status;
                }
            // Every assignment refreshes the status label, even when the value does not change;
            // buttons and the timer are left to the OnStatus methods.
            set
                {
                Status = value;
                ChangePlayerState(Status);
                }
            }
        }
    }
