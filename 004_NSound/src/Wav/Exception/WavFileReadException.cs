using System;

namespace NSound.Wav.Exception
{
    /// <summary>
    /// Wyjątek sygnalizujący o błędzie związanym z odczytem pliku Wav
    /// </summary>
    public class WavFileReadException : WavFileException
    {
        /// <summary>
        /// Passes the error message and throwing method's name to WavFileException.
        /// </summary>
        public WavFileReadException(string pErrorMessage, string pThrowingMethodName) : base(pErrorMessage,pThrowingMethodName) { }
    }
}
