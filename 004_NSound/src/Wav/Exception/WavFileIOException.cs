using System;

namespace NSound.Wav.Exception
{
    /// <summary>
    /// Podstawowy wyjątek z obsługi Wav
    /// </summary>
    public class WavFileIOException : WavFileException
    {
        /// <summary>
        /// Passes the error message and throwing method's name to WavFileException.
        /// </summary>
        public WavFileIOException(string pErrorMessage, string pThrowingMethodName) : base(pErrorMessage,pThrowingMethodName) { }
    }
}
