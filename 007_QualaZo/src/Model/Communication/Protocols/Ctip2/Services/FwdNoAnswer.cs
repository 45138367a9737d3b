/*
 * Holds the on/off state, ring time and target number of a forward-on-no-answer service, and
 * serializes the values that are set into a Fwd XML fragment.
 */
using System.Linq;
using System.Text;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    class FwdNoAnswer : IFwdNoAnswer
    {
        #region IFwdNoAnswer Members

        public string Number
        {
            get;
            set;
        }

        public uint? RingTime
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
        /// Output order is OnOf, RingTime, Number. For example, RingTime=20 with the rest null
        /// gives "&lt;Fwd&gt;&lt;RingTime&gt;20&lt;/RingTime&gt;&lt;/Fwd&gt;", and the wrapper is
        /// Fwd, not a service-specific name.
        /// </summary>
        public string ToXML()
        {
            StringBuilder sb = new StringBuilder();
            if (IsOn != null)
            {
                sb.Append("<OnOf>" + (IsOn.Value ? "On" : "Off") + "</OnOf>");
            }
            if (RingTime != null)
            {
                sb.Append("<RingTime>" + RingTime.ToString() + "</RingTime>");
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
