/*
 * Holds the options of a call-forwarding service as nullable values and serializes them into an
 * XML fragment wrapped in a Fwd element. A property left null is simply omitted from the output.
 * The constructor that takes a bool sets only IsOn, and the parameterless one leaves every value
 * null.
 */
using System.Linq;
using System.Text;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    class Fwd : IFwd
    {
        #region IFwd Members
        public Fwd()
        {
        }

        public Fwd(bool isOn)
        {
            IsOn = isOn;
        }

        public string Number
        {
            get;
            set;
        }

        public uint? RingCount
        {
            get;
            set;
        }

        public EFwdStatus? FwdStatus
        {
            get;
            set;
        }

        public EFwdType? FwdType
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
        /// Elements are emitted in the fixed order OnOf, FwdStatus, FwdType, RingCount, Number.
        /// Enum values use their names. For example, IsOn=false and RingCount=3 give
        /// "&lt;Fwd&gt;&lt;OnOf&gt;Off&lt;/OnOf&gt;&lt;RingCount&gt;3&lt;/RingCount&gt;&lt;/Fwd&gt;",
        /// and with nothing set the result is "&lt;Fwd&gt;&lt;/Fwd&gt;".
        /// </summary>
        public string ToXML()
        {
            StringBuilder sb = new StringBuilder();
            if (IsOn != null)
            {
                sb.Append("<OnOf>" + (IsOn.Value ? "On" : "Off") + "</OnOf>");
            }
            if (FwdStatus != null)
            {
                sb.Append("<FwdStatus>" + FwdStatus.ToString() + "</FwdStatus>");
            }
            if (FwdType != null)
            {
                sb.Append("<FwdType>" + FwdType.ToString() + "</FwdType>");
            }
            if (RingCount != null)
            {
                sb.Append("<RingCount>" + RingCount.ToString() + "</RingCount>");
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
