/*
 * Holds an account's number, password and on/off flag, any of which may be unset, and turns the
 * set ones into an Acc XML fragment for the Ctip2 protocol.
 */
using System.Linq;
using System.Security;
using System.Text;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    class Acc : IAcc, IBaseService
    {
        string _number = null;
        string _password = null;
        /// <summary>
        /// A null value in any of these three fields means unset, and ToXML then leaves out that
        /// element.
        /// </summary>
        bool? _isOn = null;

        public Acc()
        {

        }

        /// <summary>
        /// Sets only the flag; Number and Password stay null until they are assigned.
        /// </summary>
        public Acc(bool isOn)
        {
            this.IsOn = isOn;
        }

        #region IAcc Members

        public string Number
        {
            get { return _number; }
            set { _number = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool? IsOn
        {
            get { return _isOn; }
            set { _isOn = value; }
        }


        /// <summary>
        /// Elements always come in the order OnOf, Number, Pass, and text is XML-escaped. For
        /// example, IsOn true and Number "12" give
        /// "&lt;Acc&gt;&lt;OnOf&gt;On&lt;/OnOf&gt;&lt;Number&gt;12&lt;/Number&gt;&lt;/Acc&gt;", and
        /// all fields null give "&lt;Acc&gt;&lt;/Acc&gt;".
        /// </summary>
        public string ToXML()
        {
            StringBuilder accSB = new StringBuilder();

            if (this.IsOn != null)
            {
                accSB.Append("<OnOf>" + (this.IsOn == true ? "On" : "Off") + "</OnOf>");
            }
            if (this.Number != null)
            {
                accSB.Append("<Number>" + SecurityElement.Escape(this.Number) + "</Number>");
            }
            if (this.Password != null)
            {
                accSB.Append("<Pass>" + SecurityElement.Escape(this.Password) + "</Pass>");
            }
            return "<Acc>" + accSB.ToString() + "</Acc>";
        }


        #endregion
    }
}
