/*
 * Holds the on/off state and target number of a forward-all service and serializes the values that
 * are set into a Fwd XML fragment.
 */
using System.Linq;
using System.Text;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    class FwdAll : IFwdAll
    {
        #region IFwdAll Members

        public string Number
        {
            get;
            set;
        }

        public bool? IsOn
        {
            get;
            set;
        }

        #endregion

        #region IBaseService Members

        /// <summary>
        /// OnOf comes first, then Number. For example, IsOn=true and Number "200" give
        /// "&lt;Fwd&gt;&lt;OnOf&gt;On&lt;/OnOf&gt;&lt;Number&gt;200&lt;/Number&gt;&lt;/Fwd&gt;".
        /// </summary>
        public string ToXML()
        {
            StringBuilder sb = new StringBuilder();
            if (IsOn != null)
            {
                sb.Append("<OnOf>" + (IsOn.Value ? "On" : "Off") + "</OnOf>");
            }
            if (Number != null)
            {
                sb.Append("<Number>" + Number + "</Number>");
            }

            return "<Fwd>" + sb.ToString() + "</Fwd>";
        }

        #endregion
    }
}
