/*
 * Event arguments for a REL notification on an extension, adding a RELReason to the extension
 * number that TelephoneEventArgs keeps. The reason arrives either as the enum value or as a
 * numeric string.
 */
using System;

namespace QualaZo.Model.ModelApi.Communication.Telephone
{
    /// <summary>
    /// Telephone REL event notification args
    /// </summary>
    public class TelephoneRelEventArgs : TelephoneEventArgs
    {
        private RELReason _relReason;

        public TelephoneRelEventArgs(string sExtNumber, RELReason relReason) : base(sExtNumber)
        {
            RELReason = relReason;
        }

        public TelephoneRelEventArgs(string sExtNumber, string relReason) : base(sExtNumber)
        {
            // A number the enum does not define falls back to Unknown. A non-numeric string makes
            // Convert.ToInt32 throw a FormatException instead.
            if (System.Enum.IsDefined(typeof(RELReason), Convert.ToInt32(relReason)))
            {
                RELReason = (RELReason)System.Convert.ToInt32(relReason);
            }
            else
            {
                RELReason = RELReason.Unknown;
            }
        }

        public RELReason RELReason
        {
            get { return _relReason; }
            private set { _relReason = value; }
        }

        public override string ToString()
        {
            return base.ToString() + " " + RELReason.ToString();
        }
    }
}
