/*
 * Builds the command objects that the controller layer runs against the Ctip2 connection. The
 * commands are grouped into subscription and login, database, stream, call, conference and
 * terminal regions. Each getter creates a new command on every call and passes it the
 * collaborators captured by the constructor. Every command gets the timeout element, and only the
 * commands whose constructors take a second argument also get the commands controller. Observer
 * add/remove commands and the stream commands get the timeout element alone. The factory holds no
 * other state and neither runs nor tracks what it returns, so its getters can be called any number
 * of times in any order.
 */
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// The class is public, but its constructor and getters are internal. Code outside this
    /// assembly can hold a reference but cannot create one or ask it for commands.
    /// </summary>
    public class Ctip2ControllerCommandsFactory
    {
        /// <summary>
        /// Passed to every command this factory builds. It is null until the constructor receives a
        /// non-null pair.
        /// </summary>
        ICtip2ControllerTimeoutElement facade = null;
        /// <summary>
        /// Passed only to commands whose constructors take a second argument. Like the facade
        /// field, it stays null unless both constructor arguments are non-null.
        /// </summary>
        ICtip2CommandsController cidController = null;

        internal Ctip2ControllerCommandsFactory(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
        {
            // The two collaborators are stored together or not at all. If either argument is null,
            // no exception is thrown, both fields keep their null values, and every command built
            // afterwards receives null references.
            if(cFacade != null && cidController != null)
            {
                facade = cFacade;
                this.cidController = cidController;
            }
        }

        #region Subscribtions and Authentication

        #region Registration CMD
        /// <summary>
        /// Built from the facade alone, as is every observer add or remove command in this factory.
        /// Each getter returns its own new instance, so no command object is shared between
        /// callers.
        /// </summary>
        internal AddReadyModeObserverCmd GetAddReadyModeObserverCmd()
        {
            return new AddReadyModeObserverCmd(facade);
        }

        internal RemoveReadyModeObserverCmd GetRemoveReadyModeObserverCmd()
        {
            return new RemoveReadyModeObserverCmd(facade);
        }

        /// <summary>
        /// Login and logout also receive the commands controller. LogoutCmd hands both
        /// collaborators to its Ctip2AsynCmd base with automatic unregistering switched on. It
        /// reports through its OnResult and OnTimeOut events, which must be subscribed on the
        /// returned instance because each call here yields a new object with no handlers.
        /// </summary>
        internal LoginCmd GetLoginCmd()
        {
            return new LoginCmd(facade, cidController);
        }

        internal LogoutCmd GetLogoutCmd()
        {
            return new LogoutCmd(facade, cidController);
        }

        /// <summary>
        /// The name repeats the Get prefix because the command type itself begins with Get.
        /// GetGetVoIPConfCmd, GetGetAllowedAppCmd, GetGetServiceCmd, GetGetWebTokenCmd and
        /// GetGetCtip2VersionCmd follow the same pattern.
        /// </summary>
        internal Ctip2ControllerCommands.Log.GetTermTypeCmd GetGetTermTypeCmd()
        {
            return new Ctip2ControllerCommands.Log.GetTermTypeCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Log.GetVoIPConfCmd GetGetVoIPConfCmd()
        {
            return new Ctip2ControllerCommands.Log.GetVoIPConfCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Log.GetAllowedAppCmd GetGetAllowedAppCmd()
        {
            return new Ctip2ControllerCommands.Log.GetAllowedAppCmd(facade, cidController);
        }

        /// <summary>
        /// This getter drops the Cmd suffix from its name but still returns AddTermTypeObserverCmd,
        /// built from the facade only.
        /// </summary>
        internal Ctip2ControllerCommands.Log.AddTermTypeObserverCmd GetAddTermTypeObserver()
        {
            return new Ctip2ControllerCommands.Log.AddTermTypeObserverCmd(facade);
        }

        internal Ctip2ControllerCommands.Log.RemoveTermTypeObserverCmd GetRemoveTermTypeObserverCmd()
        {
            return new Ctip2ControllerCommands.Log.RemoveTermTypeObserverCmd(facade);
        }

        internal Ctip2ControllerCommands.Log.ManageVoIPConfObserverCmd GetManageVoIPConfObserverCmd()
        {
            return new Ctip2ControllerCommands.Log.ManageVoIPConfObserverCmd(facade);
        }

        /// <summary>
        /// Register and unregister are separate command types built independently. Nothing in this
        /// factory links a registration to its later unregistration.
        /// </summary>
        internal Ctip2ControllerCommands.RegisterLampCmd GetRegisterLampCmd()
        {
            return new Ctip2ControllerCommands.RegisterLampCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.UnregisterLampCmd GetUnregisterLampCmd()
        {
            return new Ctip2ControllerCommands.UnregisterLampCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.SetServiceCmd GetSetServiceCmd()
        {
            return new Ctip2ControllerCommands.SetServiceCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.GetServiceCmd GetGetServiceCmd()
        {
            return new Ctip2ControllerCommands.GetServiceCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.RegisterServiceCmd GetRegisterServiceCmd()
        {
            return new Ctip2ControllerCommands.RegisterServiceCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.UnregisterServiceCmd GetUnregisterServiceCmd()
        {
            return new Ctip2ControllerCommands.UnregisterServiceCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.AddServicesObserverCmd GetAddServicesObserverCmd()
        {
            return new Ctip2ControllerCommands.AddServicesObserverCmd(facade);
        }

        internal Ctip2ControllerCommands.AddSMSObserverCmd GetAddSMSObserverCmd()
        {
            return new Ctip2ControllerCommands.AddSMSObserverCmd(facade);
        }

        /// <summary>
        /// This is the only non-observer command in this region built from the facade alone,
        /// without the commands controller.
        /// </summary>
        internal Ctip2ControllerCommands.ForceSendSMSCmd GetForceSendSMSCmd()
        {
            return new Ctip2ControllerCommands.ForceSendSMSCmd(facade);
        }

        #endregion

        #region DB CMD
        /// <summary>
        /// Although listed under the DB region, only FindSubCmd, AddSubCmd, DeleteSubCmd and
        /// EditSubCmd come from the DB namespace. The other commands in this region are taken from
        /// the parent namespace.
        /// </summary>
        internal Ctip2ControllerCommands.DB.FindSubCmd GetFindSubCmd()
        {
            return new Ctip2ControllerCommands.DB.FindSubCmd(facade, cidController);
        }

        /// <summary>
        /// Three overloads build the same SyncReqCmd type. This one passes neither a marker nor a
        /// limit, leaving both to SyncReqCmd's own constructor.
        /// </summary>
        internal Ctip2ControllerCommands.SyncReqCmd GetSyncReqCmd()
        {
            return new Ctip2ControllerCommands.SyncReqCmd(facade, cidController);
        }

        /// <summary>
        /// The limit is a byte, so it can only express 0 to 255. A caller holding an int such as
        /// 300 must cast it, and an unchecked (byte)300 becomes 44.
        /// </summary>
        internal Ctip2ControllerCommands.SyncReqCmd GetSyncReqCmd(string marker, byte limit)
        {
            return new Ctip2ControllerCommands.SyncReqCmd(facade, cidController, marker, limit);
        }

        /// <summary>
        /// Passes only the limit; the marker is left to the single-limit SyncReqCmd constructor.
        /// </summary>
        internal Ctip2ControllerCommands.SyncReqCmd GetSyncReqCmd(byte limit)
        {
            return new Ctip2ControllerCommands.SyncReqCmd(facade, cidController, limit);
        }

        /// <summary>
        /// The getter name and the returned type differ: GetAutoChangeReqCmd returns AutoChangeCmd.
        /// Search by the type name when tracing its use.
        /// </summary>
        internal Ctip2ControllerCommands.AutoChangeCmd GetAutoChangeReqCmd()
        {
            return new Ctip2ControllerCommands.AutoChangeCmd(facade, cidController);
        }

        /// <summary>
        /// Despite the SMS prefix in both getter names, the returned types are ReceiveAckReqCmd and
        /// AcknowledgeAckReqCmd.
        /// </summary>
        internal Ctip2ControllerCommands.ReceiveAckReqCmd GetSMSReceiveAckReqCmd()
        {
            return new Ctip2ControllerCommands.ReceiveAckReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.AcknowledgeAckReqCmd GetSMSAcknowledgeAckReqCmd()
        {
            return new Ctip2ControllerCommands.AcknowledgeAckReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.SMSRegisterReqCmd GetSMSRegisterReqCmd()
        {
            return new Ctip2ControllerCommands.SMSRegisterReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.SMSUnregisterReqCmd GetSMSUnregisterReqCmd()
        {
            return new Ctip2ControllerCommands.SMSUnregisterReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.SpeakerReqCmd GetSpeakerReqCmd()
        {
            return new Ctip2ControllerCommands.SpeakerReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.GetWebTokenCmd GetGetWebTokenCmd()
        {
            return new Ctip2ControllerCommands.GetWebTokenCmd(facade, cidController);
        }

        /// <summary>
        /// Returns GetSaltREQCmd, although the getter name has no REQ. Like its neighbours, it gets
        /// both collaborators.
        /// </summary>
        internal Ctip2ControllerCommands.GetSaltREQCmd GetGetSaltCmd()
        {
            return new Ctip2ControllerCommands.GetSaltREQCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.ChangePassCmd GetChangePassCmd()
        {
            return new Ctip2ControllerCommands.ChangePassCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.SetVOIPModeReqCMD GetSetVOIPModeReqCMD()
        {
            return new Ctip2ControllerCommands.SetVOIPModeReqCMD(facade, cidController);
        }

        internal Ctip2ControllerCommands.ChangeLangCmd GetChangeLangCmd()
        {
            return new Ctip2ControllerCommands.ChangeLangCmd(facade, cidController);
        }

        /// <summary>
        /// The getter name adds Req, but the type it returns is GetPermissionCmd.
        /// </summary>
        internal Ctip2ControllerCommands.GetPermissionCmd GetGetPermissionReqCmd()
        {
            return new Ctip2ControllerCommands.GetPermissionCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.SMSSendReqCmd GetSMSSendReqCmd()
        {
            return new Ctip2ControllerCommands.SMSSendReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.HistoryClrCmd GetHistoryClrCmd()
        {
            return new Ctip2ControllerCommands.HistoryClrCmd(facade, cidController);
        }

        /// <summary>
        /// The getter name adds Req, but the type it returns is SendChangeCmd.
        /// </summary>
        internal Ctip2ControllerCommands.SendChangeCmd GetSendChangeReqCmd()
        {
            return new Ctip2ControllerCommands.SendChangeCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.DB.AddSubCmd GetAddSubCmd()
        {
            return new Ctip2ControllerCommands.DB.AddSubCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.DB.DeleteSubCmd GetDeleteSubCmd()
        {
            return new Ctip2ControllerCommands.DB.DeleteSubCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.DB.EditSubCmd GetEditSubCmd()
        {
            return new Ctip2ControllerCommands.DB.EditSubCmd(facade, cidController);
        }

        /// <summary>
        /// The getter name speaks of DB subscribers, but the type it builds is
        /// AddDBResultsObserverCmd, created from the facade only.
        /// </summary>
        internal Ctip2ControllerCommands.AddDBResultsObserverCmd GetAddDBSubsObserverCmd()
        {
            return new Ctip2ControllerCommands.AddDBResultsObserverCmd(facade);
        }

        #endregion

        #region Ctip2
        /// <summary>
        /// Both stream commands are built without the commands controller.
        /// </summary>
        internal Ctip2ControllerCommands.Stream.GetCtip2VersionCmd GetGetCtip2VersionCmd()
        {
            return new Ctip2ControllerCommands.Stream.GetCtip2VersionCmd(facade);
        }

        internal Ctip2ControllerCommands.Stream.SendFrameCmd GetSendFrameCmd()
        {
            return new Ctip2ControllerCommands.Stream.SendFrameCmd(facade);
        }

        #endregion
        #endregion

        #region Calls commands
        #region Observers
        /// <summary>
        /// The route and hook-off observer getters give each add its matching remove. All four are
        /// facade-only, and the two route getters omit the Cmd suffix.
        /// </summary>
        internal Ctip2ControllerCommands.Calls.AddRouteObserverCmd GetAddRouteObserver()
        {
            return new Ctip2ControllerCommands.Calls.AddRouteObserverCmd(facade);
        }


        internal Ctip2ControllerCommands.Calls.RemoveRouteObserverCmd GetRemoveRouteObserver()
        {
            return new Ctip2ControllerCommands.Calls.RemoveRouteObserverCmd(facade);
        }

        internal Ctip2ControllerCommands.Calls.AddHookOffObserverCmd GetAddHookOffObserverCmd()
        {
            return new Ctip2ControllerCommands.Calls.AddHookOffObserverCmd(facade);
        }

        internal Ctip2ControllerCommands.Calls.RemoveHookOffObserverCmd GetRemoveHookOffObserverCmd()
        {
            return new Ctip2ControllerCommands.Calls.RemoveHookOffObserverCmd(facade);
        }
        #endregion

        #region Commands

        /// <summary>
        /// Every call command in this region receives both collaborators.
        /// </summary>
        internal Ctip2ControllerCommands.Calls.DialCmd GetCallDialCmd()
        {
            return new Ctip2ControllerCommands.Calls.DialCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.SendDigitCmd GetSendDigitCmd()
        {
            return new Ctip2ControllerCommands.Calls.SendDigitCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.HoldCmd GetCallHoldCmd()
        {
            return new Ctip2ControllerCommands.Calls.HoldCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.MCIDCmd GetCallMCIDCmd()
        {
            return new Ctip2ControllerCommands.Calls.MCIDCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.RecordingCmd GetCallRecordingCmd()
        {
            return new Ctip2ControllerCommands.Calls.RecordingCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.MuteCmd GetCallMuteCmd()
        {
            return new Ctip2ControllerCommands.Calls.MuteCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.ParkCmd GetCallParkCmd()
        {
            return new Ctip2ControllerCommands.Calls.ParkCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.RetrieveReqCmd GetCallRetrieveReqCmd()
        {
            return new Ctip2ControllerCommands.Calls.RetrieveReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.PickReqCmd GetPickReqCmd()
        {
            return new Ctip2ControllerCommands.Calls.PickReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.ReserveReqCmd GetReserveReqCmd()
        {
            return new Ctip2ControllerCommands.Calls.ReserveReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.UnReserveReqCmd GetUnReserveReqCmd()
        {
            return new Ctip2ControllerCommands.Calls.UnReserveReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.RegisterCmd GetCallRegisterCmd()
        {
            return new Ctip2ControllerCommands.Calls.RegisterCmd(facade, cidController);
        }

        /// <summary>
        /// Unlike the other observer types in this factory, RecordEventsObserver is built with both
        /// collaborators. It is also the only type in the Calls region taken from the parent
        /// namespace rather than the Calls namespace.
        /// </summary>
        internal Ctip2ControllerCommands.RecordEventsObserver GetRecordEventsObserver()
        {
            return new Ctip2ControllerCommands.RecordEventsObserver(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.GetLineListReqCmd GetGetLineListReqCmd()
        {
            return new Ctip2ControllerCommands.Calls.GetLineListReqCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.LineLogCmd GetLineLogCmd()
        {
            return new Ctip2ControllerCommands.Calls.LineLogCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.SetStateCmd GetCallSetStateCmd()
        {
            return new Ctip2ControllerCommands.Calls.SetStateCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.RingFwdCmd GetCallRingFwdCmd()
        {
            return new Ctip2ControllerCommands.Calls.RingFwdCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.ThreePTYCmd GetCallThreePTY()
        {
            return new Ctip2ControllerCommands.Calls.ThreePTYCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.CallEndCmd GetCallCallEndCmd()
        {
            return new Ctip2ControllerCommands.Calls.CallEndCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.TransferCmd GetCallTransferCmd()
        {
            return new Ctip2ControllerCommands.Calls.TransferCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Calls.UnregisterCmd GetCallUnregisterCmd()
        {
            return new Ctip2ControllerCommands.Calls.UnregisterCmd(facade, cidController);
        }



        #endregion
        #endregion
        #region Conference methods

        internal Ctip2ControllerCommands.Conf.AddConfElementCmd GetAddConfElementCmd()
        {
            return new Ctip2ControllerCommands.Conf.AddConfElementCmd(facade, cidController);
        }

        /// <summary>
        /// Conference observer commands are facade-only. The add getter uses the plural "Confs" and
        /// the remove getter (GetRemoveConfObserverCmd) uses the singular.
        /// </summary>
        internal Ctip2ControllerCommands.Conf.AddConfsObserverCmd GetAddConfsObserverCmd()
        {
            return new Ctip2ControllerCommands.Conf.AddConfsObserverCmd(facade);
        }

        internal Ctip2ControllerCommands.Conf.BeginConfCmd GetBeginConfCmd()
        {
            return new Ctip2ControllerCommands.Conf.BeginConfCmd(facade, cidController);
        }

        /// <summary>
        /// The Group commands (create, add member, delete member, free, dial, acoustics) are
        /// separate types, each built with both collaborators. Any ordering between them, such as
        /// creating a group before adding members, is left to the caller.
        /// </summary>
        internal Ctip2ControllerCommands.Conf.GroupCreateREQCmd GetGroupCreateREQCmd()
        {
            return new Ctip2ControllerCommands.Conf.GroupCreateREQCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Conf.GroupAddMemberREQCmd GetGroupAddMemberREQCmd()
        {
            return new Ctip2ControllerCommands.Conf.GroupAddMemberREQCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Conf.GroupDelMemberREQCmd GetGroupDelMemberREQCmd()
        {
            return new Ctip2ControllerCommands.Conf.GroupDelMemberREQCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Conf.GroupFreeREQCmd GetGroupFreeREQCmd()
        {
            return new Ctip2ControllerCommands.Conf.GroupFreeREQCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Conf.GroupDialREQCmd GetGroupDialREQCmd()
        {
            return new Ctip2ControllerCommands.Conf.GroupDialREQCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Conf.GroupConfAcousticsREQCmd GetGroupConfAcousticsREQCmd()
        {
            return new Ctip2ControllerCommands.Conf.GroupConfAcousticsREQCmd(facade, cidController);
        }


        internal Ctip2ControllerCommands.Conf.DialConfElementCmd GetDialConfElementCmd()
        {
            return new Ctip2ControllerCommands.Conf.DialConfElementCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Conf.MuteConfElementCmd GetMuteConfElementCmd()
        {
            return new Ctip2ControllerCommands.Conf.MuteConfElementCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Conf.RemoveConfElementCmd GetRemoveConfElementCmd()
        {
            return new Ctip2ControllerCommands.Conf.RemoveConfElementCmd(facade, cidController);
        }

        internal Ctip2ControllerCommands.Conf.RemoveConfObserverCmd GetRemoveConfObserverCmd()
        {
            return new Ctip2ControllerCommands.Conf.RemoveConfObserverCmd(facade);
        }
        #endregion
        #region Term settings
        /// <summary>
        /// The single terminal-settings command comes from the Term namespace and receives both
        /// collaborators.
        /// </summary>
        internal Ctip2ControllerCommands.Term.SetTermCmd GetSetTermCmd()
        {
            return new Ctip2ControllerCommands.Term.SetTermCmd(facade, cidController);
        }
        #endregion
    }
}
