using System;
using System.IO;
using System.Runtime.CompilerServices;
using NAudio.Wave;
using System.Threading;


namespace NSound
{
    /// <summary>
    /// Klasa odpowiadająca za odtwarzanie
    /// </summary>
    public class AudioPlayer : IDisposable, IFaudioPlayer
    {
        #region properties

        /// <summary>
        /// sterownik audio
        /// używany w odtwarzaniu
        /// </summary>
        private WaveOut waveOut;
        /// <summary>
        /// Id urządzenia do odtwarzania
        /// </summary>
        int soundCardId;

        /// <summary>
        /// Zdarzenie wywoływane w momencie błędu urządzenia
        /// audio
        /// </summary>
        private event EventHandler OnAudioDeviceErrorEvent;
        /// <summary>
        /// Zdarzenie wywoływane w momencie błędu urządzenia
        /// audio
        /// </summary>
        public event EventHandler OnAudioDeviceError
        {
            // Synchronized locks this instance, the same lock SoundLoop takes.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.OnAudioDeviceErrorEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.OnAudioDeviceErrorEvent -= value; }
        }
        /// <summary>
        /// Nazwa pliku
        /// </summary>
        private string curentFileName;
        /// <summary>
        /// Strumień
        /// </summary>
        private Stream currentStream;


        /// <summary>
        /// Czy ma być zapętlone
        /// </summary>
        private bool playLooping = false;

        /// <summary>
        /// Timer współodpowiedzialny za wywoływanie dźwięku
        /// przy odtwarzaniu zapętlonym
        /// </summary>
        private Timer loopingTimer;
        /// <summary>
        /// Pauza pomiędzy dźwiękami, jednostkach
        /// milisekundy.
        /// </summary>
        private int gapTime;

        /// <summary>
        /// Zdarzenie wywoływane w momencie przygotowania
        /// urządzenia audio do odtwarzania
        /// </summary>
        private event EventHandler OnAudioPlayerReadyEvent;
        /// <summary>
        /// Strumień wejściowy
        /// </summary>
        public WaveStream MainOutputStream
        {
            set
            {
                this.mainOutputStream = value;
            }
            get
            {
                return mainOutputStream;
            }
        }
        /// <summary>
        /// strumień wejściowy
        /// </summary>
        private WaveStream mainOutputStream;
        #endregion

        #region events
        /// <summary>
        /// Zdarzenie wywoływane w momencie przygotowania
        /// urządzenia audio do odtwarzania
        /// </summary>
        public event EventHandler OnAudioPlayerReady
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.OnAudioPlayerReadyEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.OnAudioPlayerReadyEvent -= value; }
        }
        #endregion

        #region methods
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="soundCardId"></param>
        public AudioPlayer(int soundCardId)
        {
            // No device exists until Load, so Play, Pause, Stop and Volume do nothing before it.
            this.soundCardId = soundCardId;
        }
        /// <summary>
        /// Tworzy strumień wejściowy
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        private WaveStream CreateInputStream(string fileName)
        {
            WaveChannel32 inputStream;
            WaveStream resultWaveStream = null;

            //do odczytu pliku wav
            if (fileName.EndsWith(".wav"))
            {
                resultWaveStream = new WaveFileReader(fileName);

                //jeżeli kodowanie nie jest ok to zmień je
                if (resultWaveStream.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                {
                    resultWaveStream = WaveFormatConversionStream.CreatePcmStream(resultWaveStream);
                    resultWaveStream = new BlockAlignReductionStream(resultWaveStream);
                }

                //ile bitów na próbkę, jeżeli nie jest to 16 to zmień na 16
                if (resultWaveStream.WaveFormat.BitsPerSample != 16)
                {
                    // Keeps sample rate and channels and changes only the depth, e.g. 8-bit 22050
                    // Hz mono becomes 16-bit 22050 Hz mono.
                    WaveFormat format = new WaveFormat(resultWaveStream.WaveFormat.SampleRate,
                        16, resultWaveStream.WaveFormat.Channels);
                    resultWaveStream = new WaveFormatConversionStream(format, resultWaveStream);
                }
            }
            else if (fileName.EndsWith(".mp3"))//do odczytu pliku mp3
            {
                WaveStream mp3Reader = new Mp3FileReader(fileName);
                WaveStream pcmStream = WaveFormatConversionStream.CreatePcmStream(mp3Reader);
                WaveStream blockAlignedStream = new BlockAlignReductionStream(pcmStream);
                inputStream = new WaveChannel32(blockAlignedStream);

                resultWaveStream = blockAlignedStream;
            }
            else//nieobsługiwane rozszerzanie
            {
                throw new InvalidOperationException("Unsupported extension");
            }

            return resultWaveStream;
        }
        /// <summary>
        /// Tworzy strumień wejściowy
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        private WaveStream CreateInputStream(Stream fileStream)
        {
            WaveChannel32 inputStream;
            WaveStream resultWaveStream = null;
            string fileType = "";
            long startPosition = fileStream.Position;
            //odczyt pliku wav
            try
            {
                // Reader failures are swallowed here. Only a stream that neither reader accepts
                // reaches the exception below.
                resultWaveStream = new WaveFileReader(fileStream);
                fileType = "wav";
            }
            catch { fileStream.Position = startPosition; }

            //odczyt pliku mp3
            try
            {
                resultWaveStream = new Mp3FileReader(fileStream);
                fileType = "mp3";
            }
            catch { }

            //jeżeli to wav
            if (fileType == "wav")
            {
                //jeżeli kodowanie nie jest ok to zmień je
                if (resultWaveStream.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                {
                    resultWaveStream = WaveFormatConversionStream.CreatePcmStream(resultWaveStream);
                    resultWaveStream = new BlockAlignReductionStream(resultWaveStream);
                }

                //ile bitów na próbkę, jeżeli nie jest to 16 to zmień na 16
                if (resultWaveStream.WaveFormat.BitsPerSample != 16)
                {
                    WaveFormat format = new WaveFormat(resultWaveStream.WaveFormat.SampleRate,
                        16, resultWaveStream.WaveFormat.Channels);
                    resultWaveStream = new WaveFormatConversionStream(format, resultWaveStream);
                }

                inputStream = new WaveChannel32(resultWaveStream);
            }
            else if (fileType == "mp3")//do odczytu pliku mp3
            {
                WaveStream pcmStream = WaveFormatConversionStream.CreatePcmStream(resultWaveStream);
                WaveStream blockAlignedStream = new BlockAlignReductionStream(pcmStream);
                inputStream = new WaveChannel32(blockAlignedStream);
                resultWaveStream = blockAlignedStream;
            }
            else//nieobsługiwane rozszerzanie
            {
                // Thrown when neither reader accepted the stream.
                throw new InvalidOperationException("Unsupported extension");
            }

            return resultWaveStream;
        }

        /// <summary>
        /// zamyka urządzenie audio sterujące odtwarzaniem
        /// </summary>
        private void CloseWaveOut()
        {
            if (waveOut != null)
            {
                // The device is stopped before it is disposed.
                waveOut.Stop();
                waveOut.Dispose();
            }
            //jeżeli dane nie różne od null to zamknij je
            if (MainOutputStream != null)
            {
                ((Stream)MainOutputStream).Close();
                MainOutputStream = null;
            }
        }

        /// <summary>
        /// tworzy urządzenie audio
        /// </summary>
        private void CreateWaveOut()
        {
            int latency = 500;
            WaveCallbackInfo waveCallbackInfo = WaveCallbackInfo.FunctionCallback();
            // A function callback delivers driver notifications on a driver thread, so no window
            // message loop is needed.
            WaveOut outputDevice = new WaveOut(waveCallbackInfo);
            // Buffered latency in milliseconds.
            outputDevice.DesiredLatency = latency;//opóźnienie średnie

            waveOut = outputDevice;
            // Every PlaybackStopped, including one caused by Stop, reaches the looping handler.
            waveOut.PlaybackStopped += PlayLoopingHandler;
            // Subscribes only the handlers attached at this moment. Handlers added later reach a
            // device only after the next CreateWaveOut.
            waveOut.OnWaveOutError += OnAudioDeviceErrorEvent;
        }
        /// <summary>
        /// destruktor do destruowania zasobów z klasy
        /// </summary>
        ~AudioPlayer()
        {
            Dispose(false);
        }
        /// <summary>
        /// Załadowanie dźwięku do odtwarzacza z pliku
        /// </summary>
        /// <param name="fileName"></param>
        public void Load(string fileName)
        {
            //jeżeli był stary to sprzątamy
            this.curentFileName = fileName;
            //zamyka stare
            this.CloseWaveOut();
            //tworzy nowy strumień z pliku
            this.MainOutputStream = CreateInputStream(this.curentFileName);
            //tworzy strumień wyjściowy
            this.CreateWaveOut();
        }
        /// <summary>
        /// Załadowanie dźwięku do odtwarzacza ze strumienia
        /// </summary>
        /// <param name="fileName"></param>
        public void Load(Stream fileStream)
        {
            //jeżeli był stary to sprzątamy
            this.currentStream = fileStream;
            //zamyka stare
            this.CloseWaveOut();
            //tworzy nowy strumień z pliku
            this.MainOutputStream = CreateInputStream(fileStream);
            //tworzy strumień wyjściowy
            this.CreateWaveOut();
        }
        /// <summary>
        /// Ustawienie urzadzenia audio pod którym ma być wywoływanie
        /// dźwięk dźwięk
        /// </summary>
        /// <param name="deviceId">Id urządzenia audio</param>
        public void SetDeviceId(int deviceId)
        {
            // Takes effect at the next Play from the Stopped state, when the device is recreated.
            this.soundCardId = deviceId;
        }

        /// <summary>
        /// Funkcja statyczna zwracająca listę dostępnych urządzeń dźwiękowych
        /// </summary>        
        public static WaveOutCapabilities[] GetDevicesList()
        {
            WaveOutCapabilities[] DevicesList = null;

            // Valid device numbers are 0..DeviceCount-1. With no devices the array is empty.
            int devicesCount = WaveOut.DeviceCount;
            DevicesList = new WaveOutCapabilities[devicesCount];          

            for (int i = 0; i < devicesCount; i++)
            {                
                DevicesList[i] = WaveOut.GetCapabilities(i);                               
            }
                      
            return DevicesList;
        }
        /// <summary>
        /// zgłasza gotowość urządzenia audio do odtwarzania
        /// </summary>
        private void RiseAudioReadyEvent()
        {
            if (OnAudioPlayerReadyEvent != null)
                OnAudioPlayerReadyEvent(this, new EventArgs());
        }
        /// <summary>
        /// zgłasza błąd urządzenia audio
        /// </summary>
        private void RiseAudioErrorEvent()
        {
            if (OnAudioDeviceErrorEvent != null)
                OnAudioDeviceErrorEvent(this, new EventArgs());
        }
        /// <summary>
        /// przewija strumień wejściowy na pocztek
        /// </summary>
        private void ResetMainOutputStream()
        {
            ((Stream)this.MainOutputStream).Seek(0, System.IO.SeekOrigin.Begin);
        }
        /// <summary>
        /// Odtwarza dźwięk. W przypadku braku ładunku
        /// dźwięku oraz nie zainicjowaniu odpowiednich
        /// urzadzeń głośnik emitujący dźwięk milczy
        /// </summary>
        public void Play()
        {
            if (waveOut != null)
            {
                switch (waveOut.PlaybackState)
                {
                    case PlaybackState.Playing:
                        break;
                    case PlaybackState.Paused:
                        break;
                    case PlaybackState.Stopped:
                        // From Stopped, the device is always rebuilt, rewound and re-initialised
                        // before playing.
                        float volume = waveOut.Volume;
                        try
                        {
                            //usuwamy bo tli
                            waveOut.PlaybackStopped -= this.PlayLoopingHandler;
                            waveOut.Dispose();
                            waveOut = null;
                            CreateWaveOut();
                            ResetMainOutputStream();
                            //bindowanie z urządzeniem audio
                            waveOut.DeviceNumber = this.soundCardId;
                        }
                        catch (Exception e)
                        {
                            //bindowanie z urządzeniem nie powiodło się
                            throw new Exception(string.Format("{0}", e.Message));
                        }
                        //inicjalizacja strumienia sterującego
                        try
                        {
                            waveOut.Init(MainOutputStream);
                            waveOut.Volume = volume;
                            RiseAudioReadyEvent();
                        }
                        catch (Exception e)
                        {
                            // An Init failure is reported only through the event, and waveOut.Play
                            // below still runs.
                            RiseAudioErrorEvent();
                        }
                        break;
                    default:
                        break;
                }
                
                try
                {
                    // From Paused this resumes. From Playing it is called again on the running
                    // device.
                    waveOut.Play();
                }
                catch
                {
                    RiseAudioErrorEvent();
                }
            }
        }
        private void SoundLoop(object o)
        {
            // Runs on a thread-pool timer thread. The lock serialises it with the synchronized
            // event accessors.
            lock (this)
            {
                // Rechecked here because Stop may have cleared the flag after the timer was armed.
                if (this.playLooping)
                {
                    // Replays the existing initialised device from position 0 without recreating
                    // it.
                    waveOut.Stop();
                    ResetMainOutputStream();
                    try
                    {
                        waveOut.Play();
                    }
                    catch
                    {
                        RiseAudioErrorEvent();
                    }
                }
            }
        }

        private void PlayLoopingHandler(object sender, EventArgs e)
        {
            if (this.playLooping)
            {
                if (this.loopingTimer == null)
                {
                    // Created with no due time, so it fires only after Change.
                    this.loopingTimer = new Timer(new TimerCallback(SoundLoop));
                }

                // One-shot: fires once after GapTime ms, and -1 disables repeating. For example,
                // GapTime 2000 restarts two seconds after each end of playback.
                this.loopingTimer.Change(GapTime, -1);
            }
        }

        /// <summary>
        /// odtwarza dźwięk ciągle. Jeżeli nie ma wpisanego dźwięku to
        /// głośnik milczy
        /// </summary>
        public void PlayLooping()//powoduje przerwanie odtwarzania jednorazowego
        {
            // Stop clears the flag and timer first. The flag is then set before Play so the end of
            // this play arms the loop.
            this.Stop();
            this.playLooping = true;
            Play();
        }
        /// <summary>
        /// wstrzymuje odtwarzanie
        /// </summary>
        public void Pause()
        {
            if (waveOut != null)
            {
                // Only pauses while playing. Play resumes from Paused.
                if (waveOut.PlaybackState == PlaybackState.Playing)
                {
                    waveOut.Pause();
                }
            }
        }
        /// <summary>
        /// Zatrzymuje odtwarzanie w dżwięku zapętlonym. W dżwięku odtwarzanym jednokrotnie
        /// nie ma potrzeby jego używania
        /// </summary>
        public void Stop()
        {
            if (waveOut != null)
            {
                // Nothing is released without a device. Dispose disposes the timer separately for
                // that case.
                if (loopingTimer != null)
                {
                    loopingTimer.Dispose();
                    loopingTimer = null;
                }

                // Cleared before waveOut.Stop so a PlaybackStopped raised by this stop finds
                // looping off and does not re-arm the timer.
                playLooping = false;
                waveOut.Stop();                
            }
        }
        /// <summary>
        /// głośność odtwarzania
        /// </summary>
        /// <value></value>
        public float Volume
        {
            get
            {
                // Reads 0 with no device. A value set is carried over to the device Play
                // creates from Stopped.
                if (waveOut != null) return waveOut.Volume;
                else return 0;
            }
            set
            {
                if (waveOut != null) waveOut.Volume = value;
            }
        }
        /// <summary>
        /// Przerwa pomiędzy odtworzeniami pętli w [ms].
        /// </summary>
        public int GapTime
        {
            get
            {
                return gapTime;
            }
            set
            {
                // Milliseconds, read each time the timer is armed, so a change applies from the
                // next repeat. 0 restarts at once, and a negative value other than -1 makes
                // Timer.Change throw.
                gapTime = value;
            }
        }
        #region iDispose Memebers

        /// <summary>
        /// zwalnia zasoby dżwiękowe z pamięci
        /// </summary>        
        public void Dispose()
        {
            // Take yourself off the FinalizationQueue
            GC.SuppressFinalize(this);
            // Finalization is suppressed first, so if Dispose(true) throws, the finalizer will not
            // run.
            Dispose(true);
        }

        /// <summary>
        /// zwalnia zasoby dźwiękowe
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(Boolean disposing)
        {
            //jeżeli nie niszczone
            if (!this.disposed)
            {
                //jeżeli się zniszczy to wszystko zniszcz
                if (disposing)
                {
                    // Stop runs first so looping is off before CloseWaveOut stops the device.
                    this.Stop();
                    this.CloseWaveOut();

                    // Covers the case where no device existed and Stop skipped the timer.
                    if (loopingTimer != null)
                    {
                        loopingTimer.Dispose();
                        loopingTimer = null;
                    }
                }
            }
            // Set on every call. The finalizer path releases nothing.
            disposed = true;
        }

        protected Boolean disposed = false;

        #endregion

        #endregion

    }
}
