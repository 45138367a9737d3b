/*
 * Event data that adds a call-charge string to the extension number passed to TelephoneEventArgs.
 * Both are fixed at construction.
 */
using QualaZo.Model.ModelApi.Communication.Conference;

namespace QualaZo.Model.ModelApi.Communication.Telephone
{
    class TelephoneAocEventArgs : TelephoneEventArgs
    {
        #region Private fields

        private string m_CallCharge;

        #endregion Private fields

        #region Public Propertyes

        public string CallCharge
        {
            get { return m_CallCharge; }
            private set { m_CallCharge = value; }
        }

        #endregion Public Propertyes

        #region Publick

        public TelephoneAocEventArgs(string sExtNumber, string sCallCharge)
            : base(sExtNumber)
        {
            CallCharge = sCallCharge;
        }

        public override string ToString()
        {
            // One space separates the two: base text "X" with charge "1.20" gives "X 1.20". A null
            // charge concatenates as empty and leaves a trailing space.
            return base.ToString() + " " + CallCharge;
        }

        #endregion Publick


    }
}
