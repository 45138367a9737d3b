/*
 * A command that switches a telephony service on or off through the phone action tab. Execute
 * first checks the three forwarding services. Unless the protocol's PBX type contains "NCP" in any
 * letter case, it returns false and does nothing. Every other service goes straight on. It then
 * asks the facade to serve the action tab controller and returns whether that visit set done.
 */
using QualaZo.Main;
using QualaZo.Model.ModelApi.Services;
using QualaZo.Properties;
using System;
using QualaZo.Model.Communication.Protocols.Ctip2;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI
{
    internal class SetServiceCmd : AppCommand
    {
        /// <summary>
        /// The caller sets these three properties before Execute. They are read only when the
        /// action tab visit runs and are passed to SetService in the order IsOn, ServiceName,
        /// ShowConfig.
        /// </summary>
        internal bool IsOn
        {
            get;
            set;
        }

        internal bool ShowConfig
        {
            get;
            set;
        }

        internal EServices ServiceName
        {
            get;
            set;
        }

        internal SetServiceCmd(IAppContentFacade fcd)
            : base(fcd)
        {
        }

        public override bool Execute()
        {
            switch (ServiceName)
            {
                case EServices.FwdAll:
                    // ToUpper makes the check ignore case. For example, a PBX type of "ncp-x"
                    // becomes "NCP-X" and passes, while "ABC" returns false before the facade is
                    // ever asked.
                    if (!ProtocolCtip2.PBXType.ToUpper().Contains("NCP")) return false;
                    break;
                // This is the same PBX check as FwdAll. The three cases are written separately but
                // behave the same.
                case EServices.FwdOnBusy:
                    if (!ProtocolCtip2.PBXType.ToUpper().Contains("NCP")) return false;
                    break;
                case EServices.FwdNoAnswer:
                    if (!ProtocolCtip2.PBXType.ToUpper().Contains("NCP")) return false;
                    break;
            }

            // done is set to true only in VisitActionTabController below. If the facade does not
            // route the command there, this returns false.
            facade.ServeActionTabController(this);
            return done;
        }

        internal override void VisitActionTabController(IActionTabController controller)
        {
            // The controller is cast to the concrete phone action tab class because SetService is
            // defined on that class. A controller of any other type makes the cast throw
            // InvalidCastException.
            if (controller != null)
            {
                ((QualaZo.Controller.ViewController.PhoneCTI.PhoneCTIActionTabController)controller).SetService(IsOn, ServiceName, ShowConfig);
                // This is set only after SetService returns, so an exception from SetService
                // leaves done unset.
                done = true;
            }
        }

        internal override void VisitStateController(IStateController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitMultimediaController(QualaZo.Controller.ViewController.Voip.IMultimediaController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayWindowController(QualaZo.Controller.ViewController.PhoneCTI.IDisplayWindowController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitContactsController(QualaZo.Controller.ViewController.PhoneCTI.IContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitAppController(IGuiController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDialBoardController(QualaZo.Controller.ViewController.PhoneCTI.IDialBoardControlller controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteContactsController(QualaZo.Controller.ViewController.PhoneCTI.IFavoriteContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteGroupsController(QualaZo.Controller.ViewController.PhoneCTI.IFavoriteGroupsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitCallController(ICallController controller)
        {
            throw new NotImplementedException();
        }


        internal override void VisitLinesController(QualaZo.Controller.ViewController.PhoneCTI.ILinesController controller)
        {
            throw new NotImplementedException();
        }
    }
}
