/*
 * Adapts one connection to many protocol interfaces by holding a separate handler object for each
 * command family and forwarding calls to it. The constructor checks the connection, subscribes to
 * its disconnect event, resets the shared blocker, then builds the link-broke manager, frame
 * reader and writer, parsing manager and each command handler in a fixed sequence. The public
 * Perform methods and Handshake forward to handlers built there, so they need a fully constructed
 * instance. Disposal releases the blocker, link-broke manager and frame reader through one CleanUp
 * routine used by both Dispose and the finalizer.
 */
using System;
using System.Collections.Generic;
using QualaZo.QualaZo_II.Tools;

using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;

using QualaZo.Model.Logs;


using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using SeldaRix.Data.History;
using System.Security.Cryptography;


namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    partial class ProtocolCtip2 : IProtocolCtip2, IProtocolAuthorization, IProtocolDb, IProtocolSyncReq, IProtocolStatus, IProtocolCall,
        IProtocolHistoryClr, IProtocolAutoChangeReq, IProtocolGetPermissionReq, IProtocolGetWebToken, IProtocolAuthorizationEvents,
        IProtocolDBEvents, IProtocolStatusEvents, IProtocolGetSaltREQ, IProtocolAutoChangeReqEvents, IProtocolSendChangeReq,
        IProtocolSMSSendReq, IProtocolGetWebTokenEvents, IProtocolChangeLang, IProtocolGetSaltEvents, IProtocolGetPermissionReqEvents,
        IProtocolSMSSendReqEvents, IProtocolChangePass, IProtocolSMSReceiveAckReq, IProtocolSMSRegisterReq, IProtocolSMSAcknowledgeAckReq,
        IProtocolSpeakerReq, IProtocolGroupHandleReq, IProtocolCallEvents, IProtocolSMSObserver, IProtocolService, IProtocolConferences,
        IProtocolTerm, IDisposable
    {
        /// <summary>
        /// Passed to InitFrameWriter during construction; as a ushort it cannot exceed 65535.
        /// </summary>
        ushort timeoutFrameCyclePeriod = 5000;
        private bool disposed = false;

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization; passing
        /// false skips releasing the managed members.
        /// </summary>
        ~ProtocolCtip2()
        {
            CleanUp(false);
        }

        /// <summary>
        /// Performs cleaning procedure
        /// </summary>
        private void CleanUp(bool disposing)
        {
            // Once disposed is true, later calls do nothing, so calling Dispose twice, or Dispose
            // and then the finalizer, releases nothing twice.
            if (!disposed)
            {
                // Managed members are touched only on the Dispose path, since during finalization
                // they may already have been finalized themselves.
                if (disposing)
                {
                    if (blocker != null)
                    {
                        blocker.Dispose();
                        // Setting each member to null after disposing it means a later null check
                        // skips it instead of disposing it again.
                        blocker = null;
                    }
                    if (linkBrokeManager != null)
                    {
                        linkBrokeManager.Dispose();
                        linkBrokeManager = null;
                    }
                    if (frameReader != null)
                    {
                        frameReader.Dispose(); frameReader = null;
                    }
                }
            }
            // Set even when disposing is false, so once the finalizer has run the managed members
            // are treated as handled.
            disposed = true;
        }

        /// <summary>
        /// Performs cleaning operation
        /// </summary>
        public void Dispose()
        {
            // Cleans up first and only then suppresses the finalizer, so the finalizer still runs
            // if CleanUp throws.
            CleanUp(true);
            //Inform GC about we want to clean up data by our own. 
            //There is no need to call finalizer twice
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Public events that callers subscribe to for errors, log items, handshake, database and
        /// sync request results.
        /// </summary>
        public event EventHandler<DataEventArgs<IError>> OnError;

        //frames reader
        ILinkServiceFrameReader lsFrameReader;

        //frames writer
        ILinkServiceFrameWriter lsFrameWriter;

        public event EventHandler<DataEventArgs<ILogItem>> OnLogEvent;    //onLogEvent handling

        public event EventHandler<DataEventArgs<List<IServerInfoPart>>> OnHandshakeResult;    //handshake result
        public event EventHandler<DataEventArgs<ICmdResult>> OnDBResult;    //db result

        public event EventHandler<DataEventArgs<ICmdResult>> OnSyncReqResult;    //syncreq result


        /// <summary>
        /// Handler fields start null and are filled by the Init calls in the constructor; the
        /// Perform methods read them without null checks.
        /// </summary>
        private IStatus status = null;
        private ILogStream log = null;
        private IStream stream = null;
        private ICall call = null;
        private IDB dataBase = null;

        private ISyncReq syncReq = null;


        private bool FullSync = false;
        private IAutoChangeReq autochangeReq = null;


        private IGetWebToken getWebToken = null;

        private IGetSaltREQ getSaltReq = null;

        private IChangePass changePass = null;

        private ISetVOIPMode setVoIPMode = null;

        private IChangeLang changeLang = null;

        private ISMSReceiveAckReq receiveAck = null;

        private ISMSAcknowledgeAckReq ackAck = null;

        private ISpeakerReq speakerReq = null;

        private ISMSRegisterReq registerReq = null;

        private ICreateGroupReq createGroupReq = null;
        private IGroupAddMemberReq groupAddMemberReq = null;
        private IGroupDelMemberReq groupDelMemberReq = null;
        private IGroupFreeReq groupFreeReq = null;
        private IGroupDialReq groupDialReq = null;

        private IGroupConfAcousticsReq groupConfAcousticsReq = null;

        private IGetPermissionReq getpermissionReq = null;

        private ISMSSendReq smssendReq = null;

        private IHistoryClr historyclr = null;

        private ISendChangeReq sendchangeReq = null;

        private bool ServingSyncReq = false;
        private bool ChangeOccured = false;
        private IService service = null;

        private ISMSObserver smsObserver = null;

        private ITerm term = null;

        //conferences
        private IConferences conferences = null;

        private QualaZo.Model.ModelApi.IConnection connection = null;
        /// <summary>
        /// Obtained when the field is initialized, before the constructor body runs, so it exists
        /// even when the constructor then throws for a null connection.
        /// </summary>
        private Blocker blocker = Blocker.Get();

        private ICTIP2FrameWriter framewriter = null;
        private IParsingManager parsingManager = null;
        private ICTIP2FrameReader frameReader = null;

        public bool CorrectProtocolVersion = false;

        /// <summary>
        /// A null connection throws ArgumentNullException before any subscription or Init call, so
        /// no partially wired instance is returned.
        /// </summary>
        public ProtocolCtip2(QualaZo.Model.ModelApi.IConnection connection)
        {
            if (connection != null)
            {
                this.connection = connection;

                // Subscribed before any component is built, so a disconnect raised during the Init
                // calls below still reaches connection_onDisconnected.
                connection.onDisconnected += connection_onDisconnected;

                //reset blocker
                blocker.Reset();

                // The link-broke manager and the frame reader and writer are built before the
                // parsing manager and command handlers, and the writer receives
                // timeoutFrameCyclePeriod.
                InitLinkBrokeManager();

                InitFrameReader();

                InitFrameWriter(timeoutFrameCyclePeriod);

                InitParsingManager();

                InitStream();

                InitLog();

                InitDB();
     
                InitSyncReq();
     
                InitHistoryClr();
     
                InitAutoChangeReq();

                InitGetSaltReq();

                InitChangePass();

                InitChangeLang();

                InitSetVoIPMode();
                InitReceiveAck();
                InitSpeakerReq();
                InitRegisterReq();
                InitGetWebToken();
                InitGetPermissionReq();

                InitSMSSendReq();

                InitSendChangeReq();

                InitStatus();

                InitService();

                InitSMSObserver();

                //initialize conferences interface
                InitConferences();

                InitTerm();

                InitGroupCreateREQCmd();

                InitGroupAddMemberREQCmd();

                InitGroupDelMemberREQCmd();

                InitGroupFreeREQCmd();

                InitGroupDialREQCmd();

                InitGroupConfAcousticsREQCmd();

                InitCalls();
            }
            else
                throw new ArgumentNullException();
        }

        /// <summary>
        /// Starts the exchange by asking the stream for the version; results are reported through
        /// events, not a return value.
        /// </summary>
        public void Handshake()
        {
            stream.AskForVersion();
        }

        /// <summary>
        /// Forwards the parameter unchanged; the log handler decides what command to send.
        /// </summary>
        public void PerformLogCmd(IParam param)
        {
            log.PerformCmd(param);
        }

        private void PerformGetSaltREQCmd(IParam param)
        {
        }

        /// <summary>
        /// Forwards to the database handler created by InitDB; results are reported through events.
        /// </summary>
        public void PerformDBCmd(IParam param)
        {
            dataBase.PerformCmd(param);
        }

        /// <summary>
        /// Forwards to the sync request handler created by InitSyncReq.
        /// </summary>
        public void PerformSyncReqCmd(IParam param)
        {
            syncReq.PerformCmd(param);
        }
    }
}
