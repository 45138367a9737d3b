/*
 * Carries telephone connection event data: the extension number passed to TelephoneEventArgs plus
 * the initiating number and initiating port, set only in the constructor.
 */
namespace QualaZo.Model.ModelApi.Communication.Telephone
{
    public class TelephoneConnEventArgs : TelephoneEventArgs
    {
        public TelephoneConnEventArgs(string sExtNumber, string sInitNumber, string sInitPortNumber) : base(sExtNumber)
        {
            InitNumber = sInitNumber;
            InitPortNumber = sInitPortNumber;
        }
        public string InitNumber
        {
            get { return initNumber; }
            private set { initNumber = value; }
        }
        public string InitPortNumber
        {
            get { return initPortNumber; }
            private set { initPortNumber = value; }
        }
        private string initNumber;
        private string initPortNumber;

        public override string ToString()
        {
            // Null values concatenate as empty text but keep their separator spaces, so a null
            // InitNumber leaves two adjacent spaces.
            return base.ToString() + " " + InitNumber + " " + InitPortNumber;
        }
    }
}
