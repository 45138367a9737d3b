/*
 * An event-args subclass that adds no data; its constructor and ToString pass straight through to
 * TelephoneEventArgs.
 */
using System;

namespace QualaZo.Model.ModelApi.Communication.Telephone
{
    public class TelephoneDrdyEventArgs : TelephoneEventArgs
    {
        public TelephoneDrdyEventArgs(String sExtNumber)
            : base(sExtNumber)
        {
        }

        public override String ToString()
        {

            return base.ToString();
        }
    }
}
