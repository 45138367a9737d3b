/*
 * Holds the do-not-disturb state of a Ctip2 service as a nullable flag. ToXML writes that state as
 * a small XML fragment and refuses to serialize an unset state.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    using System;

    class Dnd: IDnd
    {
        public Dnd()
        {
        }

        public Dnd(bool isOn)
        {
            IsOn = isOn;
        }


        /// <summary>
        /// null means the state is unset, and the parameterless constructor leaves it that way.
        /// </summary>
        bool? isOn;

        public bool? IsOn
        {
            get { return isOn; }
            set { isOn = value; }
        }
        #region IDnd Members

        #region IXmlable Members

        public string ToXML()
        {
            if (IsOn != null)
            {
                // For example, when IsOn is true the result is <Dnd><OnOf>On</OnOf></Dnd>, and
                // when it is false the result is the same fragment with Off.
                return "<Dnd><OnOf>" + (IsOn.Value == true ? "On" : "Off") + "</OnOf></Dnd>";
            }
            // An unset state has no On or Off to write, so the method throws instead of returning
            // a fragment.
            throw new NullReferenceException("Dnd.ToXML");
        }

        #endregion
        #endregion
    }
}
