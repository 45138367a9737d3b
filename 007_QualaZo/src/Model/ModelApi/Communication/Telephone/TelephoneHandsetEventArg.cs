/*
 * Carries a handset status for an extension number, given either as a STATHandset value or as text
 * parsed into one.
 */
using System;

namespace QualaZo.Model.ModelApi.Communication.Telephone
{
    public class TelephoneHandsetEventArg : TelephoneEventArgs
    {
        public TelephoneHandsetEventArg(string sExtNumb, STATHandset statHandset) :
            base(sExtNumb)
        {
            this.STATHandset = statHandset;
        }
        public TelephoneHandsetEventArg(string sExtNumb, string statHandset) :
            base(sExtNumb)
        {
            // Enum.Parse throws on null or unmatched text, matches names case-sensitively, and
            // also accepts numeric strings.
            this.STATHandset = (STATHandset)Enum.Parse(typeof(STATHandset), statHandset);
        }
        public STATHandset STATHandset
        {
            get { return statHandset; }
            private set { statHandset = value; }
        }
        private STATHandset statHandset;
    }
}
