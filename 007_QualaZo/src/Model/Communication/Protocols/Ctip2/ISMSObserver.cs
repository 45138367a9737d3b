/*
 * Event-only contract for SMS acknowledgements and received SMS, both passed as untyped object
 * payloads that handlers cast.
 */
using System;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface ISMSObserver : IBase {
        event EventHandler<DataEventArgs<object>> OnSMSAcknowledge;
        event EventHandler<DataEventArgs<object>> OnSMSReceive;
    }
}
