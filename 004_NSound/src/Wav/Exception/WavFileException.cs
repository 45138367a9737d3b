/*
 * Defines the exceptions for .wav operations: a base type holding the message and the name of the
 * method that threw it, and two subtypes that also hold the bits-per-sample or sample-rate value
 * involved. A handler that catches WavFileException also catches both subtypes.
 */
using System;

namespace NSound.Wav.Exception
{
    /// <summary>
    /// Represents a general exception that occured during a .wav operation.
    /// </summary>
    public class WavFileException : System.Exception
    {
        /// <summary>
        /// Kept as given, null included, and never changed after construction.
        /// </summary>
        private string mThrowingMethodName;

        public WavFileException(string pErrorMessage, string pThrowingMethodName)
            : base(pErrorMessage)
        {
            mThrowingMethodName = pThrowingMethodName;
        }

        public string ThrowingMethodName
        {
            get
            {
                return mThrowingMethodName;
            }
        }
    }

    public class WavFileBitsPerSampleException : WavFileException
    {
        private short mBitsPerSample;

        /// <summary>
        /// The base constructor stores the message and method name; this constructor only keeps the
        /// bits-per-sample value.
        /// </summary>
        public WavFileBitsPerSampleException(string pErrorMessage, string pThrowingMethodName, short pBitsPerSample)
            : base(pErrorMessage, pThrowingMethodName)
        {
            mBitsPerSample = pBitsPerSample;
        }

        public short BitsPerSample
        {
            get
            {
                return mBitsPerSample;
            }
        }

    }

    public class WavFileSampleRateException : WavFileException
    {
        private int mSampleRate;

        /// <summary>
        /// Same pattern as above, keeping the sample rate instead.
        /// </summary>
        public WavFileSampleRateException(string pErrorMessage, string pThrowingMethodName, int pSampleRate)
            : base(pErrorMessage, pThrowingMethodName)
        {
            mSampleRate = pSampleRate;
        }

        public int SampleRate
        {
            get
            {
                return mSampleRate;
            }
        }

    }
}
