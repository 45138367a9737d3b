using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Conference;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Telephone;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    /// <summary>
    /// This provides an a event based object. Some CTIP messages can only be handled in this way. 
    /// The different evennts are subscribed once and can be desubscribed. By default all event
    /// are available to the handlers.
    /// Event descriptions :
    ///  - onHandsetUp : the handset was lifted. (STAT:H)
    ///  - onHandsetDown: the handset was hang down. (STAT:h)
    ///  - onHandsetError : an error occured with the handset. (STAT:o)
    /// </summary>
    class ASynchronicCTIP
    {
        public event NoParamsHandler onHandsetUp;
        public event NoParamsHandler onHandsetDown;
        public event NoParamsHandler onHandsetError;
        public event EventHandler<ConferenceElemBaseEventArgs> OnConferenceElemStateChanged;
        public event EventHandler<ConferenceEventArgs> OnConferenceStateChanged;
        

        private ICTIProtocol iCTIP;

        /// <summary>
        /// The object will subscribe to all related CTIP events.
        /// </summary>
        /// <param name="iCTIProtocol">Normaly, the underlying Ctip object that also
        /// handles the synchronic events.</param>
        public ASynchronicCTIP(ICTIProtocol iCTIProtocol)
        {
            // Subscribes once in the constructor; this object keeps the protocol's subscriptions
            // for the protocol's lifetime since they are never removed here.
            iCTIP = iCTIProtocol;
            iCTIP.OnSTAT += new EventHandler<TelephoneServiceStatEventArgs>(iCTIP_onSTAT);
            iCTIP.OnCPST += new EventHandler<ConferenceElemBaseEventArgs>(ICTIP_OnCPST);
            iCTIP.OnCWST += new EventHandler<ConferenceEventArgs>(ICTIP_OnCWST);
            iCTIP.OnCPRM += new EventHandler<ConferenceElemRemove>(ICTIP_OnCPRM);
        }

        /// <summary>
        /// Handle channel change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void ICTIP_OnCPST(object sender, ConferenceElemBaseEventArgs arg)
        {
            // Each handler re-raises the protocol event with this object as sender, so subscribers
            // never see the protocol object.
            if (OnConferenceElemStateChanged != null)
                OnConferenceElemStateChanged(this, arg);
        }

        /// <summary>
        /// Handle conference state change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void ICTIP_OnCWST(object sender, ConferenceEventArgs arg)
        {
            if (OnConferenceStateChanged != null)
                OnConferenceStateChanged(this, arg);
        }

        /// <summary>
        /// Handle channel remove (transfer).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void ICTIP_OnCPRM(object sender, ConferenceElemRemove arg)
        {
            // Channel removal is raised through the same event as channel state changes, so
            // subscribers must check the argument type to tell a removal apart.
            if (OnConferenceElemStateChanged != null)
                OnConferenceElemStateChanged(this, arg);
        }

        /// <summary>
        /// Handle different CTIP data flows related to handset up,down,error.
        /// </summary>
        /// <param name="sender">The CTIProtocol object.</param>
        /// <param name="args">The detailled container.</param>
        void iCTIP_onSTAT(object sender, TelephoneServiceStatEventArgs args)
        {
            // Only the case of the handset letter separates up (H) from down (h); any other status
            // value is ignored without raising an event.
            switch (args.STATHandset)
            {
                case STATHandset.H:
                    if (onHandsetUp != null)
                        onHandsetUp();
                    break;
                case STATHandset.h:
                    if (onHandsetDown != null)
                        onHandsetDown();
                    break;
                case STATHandset.o:
                    if (onHandsetError != null)
                        onHandsetError();
                    break;
            }
        }
    }
}
