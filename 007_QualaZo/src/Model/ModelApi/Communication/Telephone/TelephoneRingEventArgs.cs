/*
 * Event data for a ring on an extension: the extension number goes to the base class and five
 * further strings describe the call.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Telephone;

namespace QualaZo.Model.ModelApi.Communication.Telephone
{
    public class TelephoneRingEventArgs : TelephoneEventArgs
    {
        /// <summary>
        /// Arguments are taken in this order and stored without checks, so a null stays null.
        /// </summary>
        public TelephoneRingEventArgs(String sExtNumber, String sInitNumber, String sInitPortNumber,
                                       String sChosenNumber, String sSuspendedNumber, String sInitNumberComment)
            : base(sExtNumber)
        {
            this.InitNumber = sInitNumber;
            this.InitPortNumber = sInitPortNumber;
            this.ChosenNumber = sChosenNumber;
            this.SuspendedNumber = sSuspendedNumber;
            this.InitNumberComment = sInitNumberComment;
        }

        /// <summary>
        /// The setters are private, so these values are fixed once the constructor has run.
        /// </summary>
        public string InitNumber
        {
            get;
            private set;
        }

        public string InitPortNumber
        {
            get;
            private set;
        }

        public string ChosenNumber
        {
            get;
            private set;
        }

        public string SuspendedNumber
        {
            get;
            private set;
        }

        public string InitNumberComment
        {
            get;
            private set;
        }

        /// <summary>
        /// Appends the five values to the base text; a null value adds nothing, because string
        /// concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + this.InitNumber + " "
                + this.InitPortNumber + " " + this.ChosenNumber
                + this.SuspendedNumber + " " + this.InitNumberComment;
        }
    }
}
