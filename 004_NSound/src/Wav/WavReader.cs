using System;
using System.Collections.Generic;
using System.IO;
using NSound.Wav.Exception;

namespace NSound.Wav
{
    /// <summary>
    /// Klasa do odczytu pliku wav
    /// </summary>
    public class WavReader : IWavReader, IDisposable
    {
        /// <summary>
        /// ile ma pierwszy nagłówek pliku Wav
        /// </summary>
        private const byte WAV_HEADER_LENGTH = 44;
        /// <summary>
        /// Strumień danych
        /// </summary>
        private FileStream mFileStream;
        /// <summary>
        /// Nazwa pliku
        /// </summary>
        private string mFilename;
        /// <summary>
        /// nagłówek pliku Wav
        /// </summary>
        private char[] mWAVHeader;
        /// <summary>
        /// Typ RIFF
        /// </summary>
        private char[] mRIFFType;
        /// <summary>
        /// Ilość kanałów
        /// </summary>
        private byte mNumChannels;
        /// <summary>
        /// Ilość próbek na sekundę
        /// </summary>
        private int mSampleRateHz;
        /// <summary>
        /// Ilość bajtów na sekundę
        /// </summary>
        private int mBytesPerSec;
        /// <summary>
        /// Ilość rajtów na próbkę
        /// </summary>
        private short mBytesPerSample;
        /// <summary>
        /// Ilość bitów na próbkę
        /// </summary>
        private short mBitsPerSample;
        /// <summary>
        /// rozmiar danych w bajtach
        /// </summary>
        private int mDataSizeBytes;
        /// <summary>
        /// ile jeszcze nie odczytano próbek
        /// </summary>
        private int mNumSamplesRemaining;
        /// <summary>
        /// Pozycja strumienia od którego zaczyna się próbkowanie
        /// </summary>
        private long mDataPosition;
        /// <summary>
        /// Rozmiar pliku wav
        /// </summary>
        private long mFileSizeBytes;

        /// <summary>
        /// Destruktor
        /// </summary>
        ~WavReader()
        {
            // The finalizer passes false, but Dispose(bool) takes the same path for both values.
            Dispose(false);
        }
        /// <summary>
        /// Sprawdza czy plik jest plikiem Wav
        /// </summary>
        /// <param name="pFilename"></param>
        /// <returns></returns>
        public bool IsWavFile(string pFilename)
        {
            bool result = false;
            if (File.Exists(pFilename))
            {
                try
                {
                    FileStream fs = File.Open(pFilename, FileMode.Open, FileAccess.Read);
                    // Bytes 0-3 must be "RIFF" and bytes 8-11 "WAVE". The middle read skips the
                    // RIFF size field. Each byte widens to one char, so the compare is on ASCII
                    // values.
                    char[] RiffChars = new char[4];//RIFFChar
                    char[] WaveChars = new char[4];//WAVEChar
                    byte[] WAV = new byte[4];
                    fs.Read(WAV, 0, 4);
                    WAV.CopyTo(RiffChars, 0);//pierwsze 4 znaki

                    //przesunięcie o 4 bajty i odpowiednio o znaki czwarty znak tablicy
                    fs.Read(WAV, 0, 4);
                    fs.Read(WAV, 0, 4);
                    WAV.CopyTo(WaveChars, 0);

                    fs.Close();

                    string sRiff = new string(RiffChars);
                    string sWave = new string(WaveChars);

                    result = (sRiff == "RIFF") && (sWave == "WAVE");
                }
                catch (System.Exception e)
                {
                    // Any I/O error is rethrown as WavFileException. A path that does not exist
                    // returns false without throwing.
                    throw new WavFileException(e.Message, "WavReader.IsWaveFile()");
                }
            }

            return result;
        }
        /// <summary>
        /// Sprawdza z czy plik jest plikiem Wav
        /// </summary>
        /// <param name="pFilename"></param>
        /// <returns></returns>
        public bool IsWavFile(Stream fileStream)
        {
            bool result = false;
            //jeżeli nie null
            if (fileStream != null)
            {
                try
                {
                    char[] RiffChars = new char[4];//RIFFChar
                    char[] WaveChars = new char[4];//WAVEChar
                    //pierwsze 4 znaki pliku
                    byte[] WAV = new byte[4];
                    // Reads from the current position, so the stream is expected to sit at its
                    // start.
                    fileStream.Read(WAV, 0, 4);
                    WAV.CopyTo(RiffChars, 0);
                    fileStream.Read(WAV, 0, 4);
                    fileStream.Read(WAV, 0, 4);
                    WAV.CopyTo(WaveChars, 0);
                    // Rewinds to offset 0 so Open(Stream) and the caller see the header again. The
                    // stream must support seeking.
                    fileStream.Seek(0, SeekOrigin.Begin);

                    string rifff = new string(RiffChars);
                    string wave = new string(WaveChars);


                    if (rifff == "RIFF" && wave == "WAVE")
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (System.Exception e)
                {
                    throw new WavFileException(e.Message, "WavReader.IsWaveFile()");
                }
            }

            return result;
        }
        /// <summary>
        /// inicjowanie zmiennych
        /// </summary>
        private void InitMembers()
        {
            //wartości startowe
            mFilename = null;
            mFileStream = null;
            // The 4-char buffers hold the 4-byte ids that Open copies from the file.
            mWAVHeader = new char[4];
            mDataSizeBytes = 0;
            mBytesPerSample = 0;

            mRIFFType = new char[4];
            mNumChannels = 2;
            mSampleRateHz = 44100;
            // 176400 = 44100 samples/s × 2 channels × 2 bytes, matching the 16-bit stereo defaults
            // set here.
            mBytesPerSec = 176400;
            mBitsPerSample = 16;
            mNumSamplesRemaining = 0;
        }
        /// <summary>
        /// Otwiera plik
        /// </summary>
        /// <param name="pFilename">nazwa pliku do otwarcia</param>
        /// <returns>true jeżeli plik został otwarty</returns>
        public bool Open(string fileName)
        {
            bool result = true;
            byte[] bytesFromFile;
            //jeżeli to stream jest różny od null
            if (mFileStream != null)
            {
                // Releases the previous file before InitMembers drops the reference.
                mFileStream.Close();
                mFileStream.Dispose();
                mFileStream = null;
            }
            //inicjalizacja zmiennych
            InitMembers();
            //zapamiętanie nazwy
            mFilename = fileName;
            //czy plik isnieje?
            if (!File.Exists(fileName))
            {
                throw new WavFileException(string.Format("Plik {0} nie istnieje", fileName), "WavReader.Open()");
            }
            //max rozmiar to 2147483647 może odczytać < 2gB

            //sprawdzenie czy plik jest właściwym plikiem Wav
            if (!IsWavFile(fileName))
            {
                throw new WavFileException(string.Format("Plik {0} nie jest właściwym plikiem Wav", fileName), "WavReader.Open()");
            }

            try
            {
                mFileStream = File.Open(fileName, FileMode.Open, FileAccess.Read);
                mFileSizeBytes = mFileStream.Length;

                // Reads the 44-byte header field by field. Offsets: 0 "RIFF", 4 RIFF size
                // (skipped), 8 "WAVE", 12 and 16 fmt id and size (skipped), 20 format tag, 22
                // channels, 24 sample rate, 28 byte rate, 32 block align, 34 bits per sample, 36
                // data id (skipped), 40 data size. It assumes a 16-byte fmt chunk followed
                // directly by the data chunk.
                bytesFromFile = new byte[4];
                mFileStream.Read(bytesFromFile, 0, 4);

                bytesFromFile.CopyTo(mWAVHeader, 0);
                mFileStream.Read(bytesFromFile, 0, 4);
                mFileStream.Read(bytesFromFile, 0, 4);
                bytesFromFile.CopyTo(mRIFFType, 0);
                mFileStream.Read(bytesFromFile, 0, 4);
                mFileStream.Read(bytesFromFile, 0, 4);

                mFileStream.Read(bytesFromFile, 0, 2);
                mFileStream.Read(bytesFromFile, 2, 2);
                // The channel field is 16 bits wide, but only one byte of it is kept in the byte
                // member.
                mNumChannels = BitConverter.IsLittleEndian ? bytesFromFile[2] : bytesFromFile[3];

                mFileStream.Read(bytesFromFile, 0, 4);
                // WAV fields are little-endian and BitConverter uses host order, so the bytes are
                // reversed only on a big-endian host.
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytesFromFile);
                }
                mSampleRateHz = BitConverter.ToInt32(bytesFromFile, 0);


                mFileStream.Read(bytesFromFile, 0, 4);
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytesFromFile);
                }
                mBytesPerSec = BitConverter.ToInt32(bytesFromFile, 0);


                mFileStream.Read(bytesFromFile, 2, 2);
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytesFromFile, 2, 2);
                }
                // This is the block-align field, which spans all channels. For example, it is 4
                // for 16-bit stereo.
                mBytesPerSample = BitConverter.ToInt16(bytesFromFile, 2);

                mFileStream.Read(bytesFromFile, 2, 2);
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytesFromFile, 2, 2);
                }
                mBitsPerSample = BitConverter.ToInt16(bytesFromFile, 2);

                mFileStream.Read(bytesFromFile, 0, 4);

                mFileStream.Read(bytesFromFile, 0, 4);
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytesFromFile);
                }
                mDataSizeBytes = BitConverter.ToInt32(bytesFromFile, 0);
                // When the header's data size differs from the file length, the file length wins.
                // Every byte after the first 44 counts as data, e.g. a 1,000,044-byte file gives
                // 1,000,000 data bytes.
                if (mDataSizeBytes != FileSizeBytes - WAV_HEADER_LENGTH)
                {
                    mDataSizeBytes = (int)(FileSizeBytes - WAV_HEADER_LENGTH);
                }
                // For the layout above this is 44. SetTheBegining seeks back to it.
                mDataPosition = mFileStream.Position;
                // Counts single channel samples, not frames. For example, 1,000,000 bytes at 16
                // bits gives 500,000, so stereo gives 250,000 left/right pairs.
                mNumSamplesRemaining = NumSamples;
            }
            catch
            {
                result = false;
            }

            return result;
        }
        /// <summary>
        /// przesuwamy strumień na początek
        /// </summary>
        public void SetTheBegining()
        {
            if (mFileStream != null)
            {
                // Returns to the first data byte but leaves mNumSamplesRemaining unchanged.
                mFileStream.Seek(mDataPosition, SeekOrigin.Begin);
            }
        }
        /// <summary>
        /// Otwiera strumień pliku
        /// </summary>
        public bool Open(Stream fileStream)
        {
            // This overload reads the header only. The stream is not kept in mFileStream, so the
            // sample readers throw WavFileReadException unless Open(string) was used.
            bool result = true;
            byte[] bytesFromFile;

            //inicjalizacja zmiennych
            InitMembers();

            //sprawdzenie czy plik jest właściwym plikiem Wav
            if (!IsWavFile(fileStream))
            {
                throw new WavFileException(string.Format("Strumień nie jest właściwym strumeiniem Wav"), "WavReader.Open()");
            }

            try
            {
                // Length, like the Seek calls, needs a seekable stream.
                mFileSizeBytes = fileStream.Length;
                bytesFromFile = new byte[4];
                fileStream.Read(bytesFromFile, 0, 4);
                //przekopiowanie 4 bajtów do tablicy znaków
                bytesFromFile.CopyTo(mWAVHeader, 0);
                //bajty do pominięcia
                fileStream.Read(bytesFromFile, 0, 4);
                fileStream.Read(bytesFromFile, 0, 4);
                //przekopiowanie tablicy znaków
                bytesFromFile.CopyTo(mRIFFType, 0);
                //bajty do pominięcia
                fileStream.Read(bytesFromFile, 0, 4);
                fileStream.Read(bytesFromFile, 0, 4);
                //liczba kanałów
                fileStream.Read(bytesFromFile, 0, 2);
                fileStream.Read(bytesFromFile, 2, 2);
                //little endian, czy big endian
                mNumChannels = BitConverter.IsLittleEndian ? bytesFromFile[2] : bytesFromFile[3];
                //liczba próbek na sekundę
                fileStream.Read(bytesFromFile, 0, 4);
                if (!BitConverter.IsLittleEndian) Array.Reverse(bytesFromFile);//odwrócenie tablicy
                mSampleRateHz = BitConverter.ToInt32(bytesFromFile, 0);//konwersja zawartości tablicy na int                
                //liczba bajtów na sekundę
                fileStream.Read(bytesFromFile, 0, 4);
                if (!BitConverter.IsLittleEndian) Array.Reverse(bytesFromFile);
                mBytesPerSec = BitConverter.ToInt32(bytesFromFile, 0);                
                //liczba bajtów na próbkę
                fileStream.Read(bytesFromFile, 2, 2);
                if (!BitConverter.IsLittleEndian) Array.Reverse(bytesFromFile, 2, 2);
                mBytesPerSample = BitConverter.ToInt16(bytesFromFile, 2);

                //liczba bitów na próbkę
                fileStream.Read(bytesFromFile, 2, 2);
                if (!BitConverter.IsLittleEndian) Array.Reverse(bytesFromFile, 2, 2);
                mBitsPerSample = BitConverter.ToInt16(bytesFromFile, 2);
                //pominięcie bajtów które oznaczają początek danych
                fileStream.Read(bytesFromFile, 0, 4);

                fileStream.Read(bytesFromFile, 0, 4);
                if (!BitConverter.IsLittleEndian) Array.Reverse(bytesFromFile);
                mDataSizeBytes = BitConverter.ToInt32(bytesFromFile, 0);
                if (mDataSizeBytes != FileSizeBytes - WAV_HEADER_LENGTH)
                {
                    mDataSizeBytes = (int)(FileSizeBytes - WAV_HEADER_LENGTH);
                }

                mNumSamplesRemaining = NumSamples;


                // Rewinds the caller's stream to offset 0, the same as IsWavFile does.
                fileStream.Seek(0, SeekOrigin.Begin);
            }
            catch
            {
                result = false;
            }

            return result;
        }
        /// <summary>
        /// Funkcja zwraca tablicę bajtów odczytu
        /// </summary>
        /// <returns>tablica bajtów</returns>
        /// <exception cref="WavFileReadException">Wyjątek jeżeli nie w producie nie udało się odczytać próbki</exception>
        public byte[] GetNextSample_ByteArray()
        {
            byte[] rezultat = null;

            //jeżeli strumień null to wyjątek
            if (mFileStream == null)
            {
                throw new WavFileReadException("Odczyt pliku za pomocą strumienia ustawionego na null", "WavReader.GetNextSample_ByteArray()");
            }

            try
            {
                //ile to będzie bajtów, dlatego że pracujemy w trybie bajtów
                int bajty = this.mBitsPerSample / 8;//podzielenie ilości bitów na próbkę przez 8 bo 1 bajt=8bit
                rezultat = new byte[bajty];//nowa tablica o potrzebnej długości
                // Past the end of the file, Read returns 0 and leaves the new array zero-filled,
                // while the counter still decreases.
                mFileStream.Read(rezultat, 0, bajty);//odczyt próbki za pomocą sym. bajtów                
                mNumSamplesRemaining--;//odjęcie jedności od nie odczytanych próbek
            }
            catch (System.Exception e)
            {
                rezultat = null;
                throw new WavFileReadException(e.Message, "WavReader.GetNextSample_ByteArray()");
            }


            return rezultat;
        }
        /// <summary>
        /// zwraca klolejna próbkę odczytaną z pliku Wav 8-bitową.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="WavFileBitsPerSampleException">Wyjątek jeżeli nie odbywa się próbkowanie 8 bit</exception>
        public byte GetNextSample_8bit()
        {
            byte rezultat = 0;
            byte[] bajty;

            // 8-bit WAV samples are unsigned, with silence at 128.
            if (this.mBitsPerSample != 8)
            {
                throw new WavFileBitsPerSampleException("Plik wav nie ma próbkowania 8 bitowego", "WavReader.GetNextSample_8bit()", this.mBitsPerSample);
            }

            //odczyt próbki
            bajty = this.GetNextSample_ByteArray();
            //jeżeli jest ok to daj konwersję do właściwego typu
            if (bajty != null)
            {
                rezultat = bajty[0];
            }

            return rezultat;
        }
        /// <summary>
        /// zwraca klolejną próbkę odczytaną z pliku Wav 16-bitową.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="WavFileBitsPerSampleException">Wyjątek jeżeli nie odbywa się próbkowanie 16 bit</exception>
        public short GetNextSample_16bit()
        {
            short result = 0;
            byte[] bajty;

            if (this.mBitsPerSample != 16)
            {
                throw new WavFileBitsPerSampleException(string.Format("Plik wav nie ma próbkowania 16 bitowego"), "WavReader.GetNextSample_16bit()", this.mBitsPerSample);
            }

            bajty = this.GetNextSample_ByteArray();

            if (bajty != null)
            {
                // Decodes in host byte order. WAV samples are little-endian, which matches on
                // little-endian hosts.
                result = BitConverter.ToInt16(bajty, 0);
            }

            return result;
        }
        /// <summary>
        /// konwert z 8 do 16 bitu
        /// </summary>
        /// <param name="pByteVal"></param>
        /// <returns></returns>
        private static short ScaleByteToShort(byte pByteVal)
        {
            short result = 0;
            double dTemp = 0;
            // 8-bit samples are unsigned with silence at 128: 129..255 maps onto 258..32767 and
            // 0..127 onto -32768..-256, so 128 gives 0.
            int iSigned = pByteVal - 128;

            if (iSigned > 0)
            {
                dTemp = ((double)iSigned) / 127;
                result = (short)(short.MaxValue * dTemp);
            }
            else if (iSigned < 0)
            {
                dTemp = ((double)iSigned) / -128;
                result = (short)(short.MinValue * dTemp);
            }


            return result;
        }
        /// <summary>
        /// Zwraca następną próbkę w 16 bitach
        /// </summary>
        /// <returns></returns>
        public short GetNextSampleAs16Bit()
        {
            short result = 0;
            if (this.mBitsPerSample == 8)
            {
                result = ScaleByteToShort(this.GetNextSample_8bit());
            }
            else if (this.mBitsPerSample == 16)
            {
                result = this.GetNextSample_16bit();
            }

            // Any other bit depth returns 0 without reading or advancing.
            return result;
        }
        /// <summary>
        /// Zamyka plik
        /// </summary>
        public void Close()
        {
            //zawsze można wywołać
            if (mFileStream != null)
            {
                mFileStream.Close();
            }
            mFileStream = null;
        }
        /// <summary>
        /// nazwa pliku
        /// </summary>
        public string Filename
        {
            get
            {
                return mFilename;
            }
        }
        /// <summary>
        /// Zwraca nagłówek pliku Wav
        /// </summary>
        public char[] WAVHeader
        {
            get
            {
                return mWAVHeader;
            }
        }
        /// <summary>
        /// Zwraca string z nagłówkiem pliku Wav
        /// </summary>
        public string WAVHeaderString
        {
            get
            {
                return new string(this.mWAVHeader);
            }
        }
        /// <summary>
        /// typ RIFF
        /// </summary>
        public char[] RIFFType
        {
            get
            {
                return mRIFFType;
            }
        }
        /// <summary>
        /// typ RIFF stringiem
        /// </summary>
        public string RIFFTypeString
        {
            get
            {
                return new string(this.mRIFFType);
            }
        }
        /// <summary>
        /// ilość kanałow
        /// </summary>
        public byte NumChannels
        {
            get
            {
                return mNumChannels;
            }
        }
        /// <summary>
        /// czy plik jest w stereo
        /// </summary>
        public bool IsStereo
        {
            get
            {
                // Only a count of exactly 2 counts as stereo.
                return this.mNumChannels == 2;
            }
        }
        /// <summary>
        /// ilość próbek na sek.
        /// </summary>
        public int SampleRateHz
        {
            get
            {
                return mSampleRateHz;
            }
        }
        /// <summary>
        /// ile jest bajtów na sek
        /// </summary>
        public int BytesPerSec
        {
            get
            {
                return mBytesPerSec;
            }
        }
        /// <summary>
        /// ile bajtów na próbce
        /// </summary>
        public short BytesPerSample
        {
            get
            {
                return mBytesPerSample;
            }
        }
        /// <summary>
        /// tylko 16 lub 8 bitów
        /// </summary>
        public short BitsPerSample
        {
            get
            {
                return mBitsPerSample;
            }
        }
        /// <summary>
        /// wilkość danych
        /// </summary>
        public int DataSizeBytes
        {
            get
            {
                return mDataSizeBytes;
            }
        }
        /// <summary>
        /// rozmiar pliku
        /// </summary>
        public long FileSizeBytes
        {
            get
            {
                return mFileSizeBytes;
            }
        }
        /// <summary>
        /// liczba próbek pliku
        /// </summary>
        public int NumSamples
        {
            get
            {
                // Integer division. A bit depth below 8 divides by zero and throws
                // DivideByZeroException. Example: 176400 bytes at 16 bits gives 88200.
                return this.mDataSizeBytes / (this.mBitsPerSample / 8);
            }
        }
        /// <summary>
        /// ile jeszcze próbek do odczytania
        /// </summary>
        public int NumSamplesRemaining
        {
            get
            {
                return mNumSamplesRemaining;
            }
        }
        /// <summary>
        /// Pozycja w pliku
        /// </summary>
        public long DataPosition
        {
            get
            {
                return mDataPosition;
            }
        }

        #region iDisposble Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            // Runs once.
            if (!this.disposed)
            {
                if (mFileStream != null)
                {
                    mFileStream.Close();
                    mFileStream = null;
                }

                this.Close();
            }
            disposed = true;
        }

        protected Boolean disposed = false;
        #endregion
    }
}
