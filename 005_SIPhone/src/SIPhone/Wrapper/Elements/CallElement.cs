/*
 * Holds the state of one call: the call object, the incoming or outgoing parameters, the saved
 * INVITE text and the audio and video flags. From these it builds a one-line label for display.
 * Setting VideoOn to true notifies OnCallVideoState listeners.
 */
using System;
using System.Linq;

namespace SIPhone.Wrapper.Elements
{
    public class CallElement
    {

        public Call CallObject;

       

        public OnIncomingCallParam IncomingParam;

        public CallOpParam OutgoingParam;

        /// <summary>
        /// For keep INVITE data if something happens like Audio timeout etc...
        /// </summary>
        public string Message;

        public event EventHandler OnCallVideoState;

        private Boolean videoOn = false;

        public Boolean VideoOn
        {
            get { return videoOn; }
            // Listeners are notified on every set to true, even if video was already on; setting
            // it to false notifies no one.
            set 
            { 
                videoOn = value;
                
                if (value == true)
                {
                    if (OnCallVideoState != null)
                    {
                        OnCallVideoState(this, EventArgs.Empty);
                    }
                }
            }
        }

        public bool AudioOn = false;

        /// <summary>
        /// A call counts as incoming only when IncomingParam is non-null; OutgoingParam is not
        /// checked.
        /// </summary>
        public bool IsIncoming()
        {
            bool retVal = false;

            if  (IncomingParam != null)
            {
                retVal  = true;
            }

            return retVal;
        }

        private string cr;

        public string CR
        {
            get { return cr; }
            set { cr = value; }
        }
        

        public string GetCallText()
        {
            string txt = string.Empty;

            if (CallObject != null)
            {
                txt += "Call " + CallObject.getId().ToString() + " : ";
            }

            
            if (IsIncoming() == true)
            {
                if (IncomingParam != null)
                {
                    // Element 1 is the text between "From: " and the next "tag="; "From:
                    // <sip:a>;tag=9" yields "<sip:a>;". Message must be non-null here.
                    string[] from = this.Message.Split(new string[] { "From: ", "tag=" }, StringSplitOptions.None);

                    if (from != null && from.Count() > 1)
                    {
                        if (!string.IsNullOrEmpty(from[1]))
                        {
                            txt += from[1];
                        }
                    }
                }
            }
            else {
                if (OutgoingParam != null)
                {
                    txt += Message;
                }
            }

            // Gives, for example, "Call 3 : <sip:a>; INCOMING".
            txt += " " + (IsIncoming() == true ? "INCOMING" : "OUTGOING");

            return txt;
        }
    }
}
