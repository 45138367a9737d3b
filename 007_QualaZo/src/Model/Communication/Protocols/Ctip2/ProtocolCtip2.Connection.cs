/*
 * Builds the connection-side parts of the CTIP2 protocol and forwards their events. Frame reader
 * and writer wrap the connection, and the parsing manager listens to the reader. The service, SMS
 * observer, terminal and conference objects share that manager, the frame writer and the blocker;
 * their answers are re-raised as this class's events, and all their errors go through FireError. A
 * second reader and writer exchange watchdog frames, and a static link broke manager is notified
 * of each one and, when enabled in settings, yields a timeout error. Sent and received frames are
 * also raised as log items.
 */
using System;
using log4net;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Logs.Communications;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Logs;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{

    internal partial class ProtocolCtip2 :
            IProtocolCtip2,
            IProtocolAuthorization,
            IProtocolDb,
            IProtocolSyncReq,
            IProtocolStatus,
            IProtocolCall,
            IProtocolHistoryClr,
            IProtocolAutoChangeReq,
            IProtocolGetPermissionReq,
            IProtocolGetWebToken,
            IProtocolAuthorizationEvents,
            IProtocolDBEvents,
            IProtocolStatusEvents,
            IProtocolGetSaltREQ,
            IProtocolAutoChangeReqEvents,
            IProtocolSendChangeReq,
            IProtocolSMSSendReq,
            IProtocolGetWebTokenEvents,
            IProtocolChangeLang,
            IProtocolGetSaltEvents,
            IProtocolGetPermissionReqEvents,
            IProtocolSMSSendReqEvents,
            IProtocolChangePass,
            IProtocolSMSReceiveAckReq,
            IProtocolSMSRegisterReq,
            IProtocolSMSAcknowledgeAckReq,
            IProtocolSpeakerReq,
            IProtocolGroupHandleReq,
            IProtocolCallEvents,
            IProtocolSMSObserver,
            IProtocolService,
            IProtocolConferences,
            IProtocolTerm,
            IDisposable
    {
        /// <summary>
        /// Static, so these values are shared by every instance rather than kept per connection.
        /// </summary>
        public static string PBXSerialNumber = String.Empty;
        public static string PBXType = String.Empty;   
        public static string PBXProtocolVersion = String.Empty;
        
        /// <summary>
        /// One manager serves all instances; InitLinkBrokeManager replaces whichever one exists.
        /// </summary>
        private static LinkBrokeManager linkBrokeManager = null;


        #region ParserForEachCommand
        /// <summary>
        /// Re-raises with this object as sender and a new argument around the same subscriber,
        /// unlike the pass-through handlers below that reuse the incoming argument.
        /// </summary>
        private void status_OnSubscriberState(object sender, DataEventArgs<ISubscriber> e)
        {
            ISubscriber s = e.Data;
            if (OnSubscriberState != null)
                OnSubscriberState(this, new DataEventArgs<ISubscriber>(s));
        }


        private void status_OnIdDeleted(object sender, DataEventArgs<IProtocolObjectId> e)
        {
            if (OnIdDeleted != null)
                OnIdDeleted(this, e);
        }


        /// <summary>
        /// Takes whatever parsingManager, framewriter and blocker hold at call time, so
        /// InitParsingManager and InitFrameWriter must run first; the same holds for
        /// InitSMSObserver, InitTerm and InitConferences.
        /// </summary>
        private void InitService()
        {
            service = new Service(parsingManager, framewriter, blocker);
            service.OnError += service_OnError;
            service.OnServicesAnswer += DoOnServiceAnswer;
            service.OnServicesState += DoOnServicesState;
        }

        private void DoOnServicesState(object sender, DataEventArgs<ModelApi.Communication.Ctip2.IService> e)
        {
            if (OnServicesState != null)
                OnServicesState(this, e);
        }

        private void DoOnServiceAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnServicesResult != null)
                OnServicesResult(this, e);
        }

        
        void service_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }



        private void InitSMSObserver()
        {
            smsObserver = new SMSObserver(parsingManager, framewriter, blocker);
            smsObserver.OnError += smsObserver_OnError;
            smsObserver.OnSMSAcknowledge += smsObserver_OnSMSAcknowledge;
            smsObserver.OnSMSReceive += smsObserver_OnSMSReceive;
        }

        private void smsObserver_OnSMSReceive(object sender, DataEventArgs<object> e)
        {
            if (onSMSReceive != null)
                onSMSReceive(this, e);
        }

        private void smsObserver_OnSMSAcknowledge(object sender, DataEventArgs<object> e)
        {
            if (onSMSAcknowledge != null)
                onSMSAcknowledge(this, e);
        }

        private void smsObserver_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }



        private void InitTerm()
        {
            term = new Term(parsingManager, framewriter, blocker);
            term.OnError += term_OnError;
            term.OnTermAnswer += DoOnTermAnswer;
        }


        private void DoOnTermAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onTermResult != null)
                onTermResult(this, e);
        }

        void term_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        
        private void InitConferences()
        {
            conferences = new Conferences(parsingManager, framewriter, blocker);
            conferences.OnError += conferences_OnError;
            conferences.OnAddAnswer += conferences_OnAddAnswer;
            conferences.OnBeginAnswer += conferences_OnBeginAnswer;
            conferences.OnDialAnswer += conferences_OnDialAnswer;
            conferences.OnMuteAnswer += conferences_OnMuteAnswer;
            conferences.OnRemoveAnswer += conferences_OnRemoveAnswer;
            conferences.OnConference += conferences_OnConference;
        }

        private void conferences_OnConference(object sender, DataEventArgs<IConference> e)
        {
            if (OnConference != null)
                OnConference(this, e);
        }

        private void conferences_OnRemoveAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnConfRemoveResult != null)
                OnConfRemoveResult(this, e);
        }

        private void conferences_OnMuteAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnConfMuteResult != null)
                OnConfMuteResult(this, e);
        }

        private void conferences_OnDialAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnConfDialResult != null)
                OnConfDialResult(this, e);
        }

        private void conferences_OnBeginAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onConfBeginResult != null)
                onConfBeginResult(this, e);
        }

        private void conferences_OnAddAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onConfAddResult != null)
                onConfAddResult(this, e);
        }

        private void conferences_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }


        /// <summary>
        /// Switches off and disposes any previous manager before creating one, so repeated calls
        /// leave a single manager. The timeout handler is attached only when ProtocolTimeOutOn is
        /// set; otherwise nothing listens to its link broke event.
        /// </summary>
        private void InitLinkBrokeManager()
        {
            if (linkBrokeManager != null)
            {
                linkBrokeManager.Off();
                linkBrokeManager.Dispose();
                linkBrokeManager = null;
            }

            linkBrokeManager = new LinkBrokeManager();

            if (Properties.GalroliaSettings.Default.ProtocolTimeOutOn)
                linkBrokeManager.OnLinkBroke += linkBrokeManager_OnLinkBroke;
        }

        /// <summary>
        /// Turns a broken link into a WatchdogTimeoutError delivered through the ordinary OnError
        /// event.
        /// </summary>
        void linkBrokeManager_OnLinkBroke(object sender, EventArgs e)
        {
            IError err = new WatchdogTimeoutError(Galrolia.Localization.I18N._("not received maintain frame"));
            FireError(new DataEventArgs<IError>(err));
        }


        /// <summary>
        /// Must run before InitParsingManager, whose ParsingManager constructor throws on a null
        /// reader.
        /// </summary>
        private void InitFrameReader()
        {
            frameReader = new CTIP2FrameReader(connection);
            frameReader.OnReadFrame += frameReader_OnXMLReceived;
            lsFrameReader = new LinkServiceFrameReader(connection);
            lsFrameReader.OnTimeOutFrameReceived += lsFrameReader_OnTimeOutFrameReceived;
        }

        /// <summary>
        /// Only logs the received frame; the empty catch keeps formatting or listener exceptions
        /// from escaping the reader's event.
        /// </summary>
        void frameReader_OnXMLReceived(object sender, DataEventMultiArgs<short, string> e)
        {
            try
            {
                if (OnLogEvent != null)
                    OnLogEvent(this, new DataEventArgs<ILogItem>(new LogItemRecv(QualaZo_II.General.FormatXml.Do(e.Data2))));
            }
            catch { }
        }

        /// <summary>
        /// Each watchdog frame from the far side notifies the link broke manager and is answered at
        /// once with a watchdog frame, so the keep-alive runs as a ping-pong.
        /// </summary>
        void lsFrameReader_OnTimeOutFrameReceived(object sender, EventArgs e)
        {
            if (OnLogEvent != null)
                OnLogEvent(this, new DataEventArgs<ILogItem>(new LogItemRecv(string.Format("<!--WDOk frame ... received-->"))));

            linkBrokeManager.EventArrived();
            lsFrameWriter.SendTimeOutFrame();
        }


        /// <summary>
        /// The period goes only to the link service writer; the CTIP2 command writer takes just the
        /// connection.
        /// </summary>
        private void InitFrameWriter(ushort period)
        {
            framewriter = new CTIP2FrameWriter(connection);
            framewriter.OnSendFrame += framewriter_OnSendFrame;
            lsFrameWriter = new LinkServiceFrameWriter(connection, period);
            lsFrameWriter.OnSendFrame += lsFrameWriter_OnSendFrame;
        }

        /// <summary>
        /// Starts the watchdog exchange; does nothing until InitFrameWriter has created the writer.
        /// </summary>
        public void SendFirstTimeOutFrame()
        {
            if (lsFrameWriter != null)
                lsFrameWriter.SendTimeOutFrame();
        }


        void lsFrameWriter_OnSendFrame(object sender, DataEventArgs<string> e)
        {
            if (OnLogEvent != null)
                OnLogEvent(this, new DataEventArgs<ILogItem>(new LogItemSend(e.Data)));
        }


        void framewriter_OnSendFrame(object sender, DataEventArgs<string> e)
        {
            try
            {
                if (OnLogEvent != null)
                    OnLogEvent(this, new DataEventArgs<ILogItem>(new LogItemSend(QualaZo_II.General.FormatXml.Do(e.Data))));
            }
            catch { }
        }

        #endregion

        

        /// <summary>
        /// The validation parser must be in place before frames arrive, because Process logs and
        /// drops every frame while it is null.
        /// </summary>
        private void InitParsingManager()
        {
            parsingManager = new ParsingManager(frameReader);
            parsingManager.ValidationParser = new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.ValidationParser();
        }




        private void FireError(DataEventArgs<IError> e)
        {
            if (OnError != null)
                OnError(this, e);
        }


        /// <summary>
        /// A new connection counts as an arrived event for the link broke manager.
        /// </summary>
        void connection_onConnected(string host, int port)
        {
            if (linkBrokeManager != null)
                linkBrokeManager.EventArrived();
        }
       

        /// <summary>
        /// The watchdog writer is stopped and the manager switched off only when a link broke
        /// manager exists.
        /// </summary>
        void connection_onDisconnected()
        {
            if (linkBrokeManager != null)
            {
                lsFrameWriter.StopTimeOutFrame();
                linkBrokeManager.Off();
            }
        }


    }
}
