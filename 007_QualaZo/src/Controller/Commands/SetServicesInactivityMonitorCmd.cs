/*
 * A command that carries a service type and a time to the application controller, which then sets
 * up an inactivity monitor for that service. Execute hands the command to the facade, which calls
 * back VisitAppController. Execute then reports whether that visit ran. Visits from the
 * notifications, settings and properties controllers throw NotSupportedException, so only the app
 * controller can serve it.
 */
using System;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.Model;
using QualaZo.Model.ModelApi.Services;
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.Commands
{
    class SetServicesInactivityMonitorCmd : BaseCmd
    {
        EServices _ServiceType;
        int _Time;

        #region properties
        public EServices ServiceType
        {
            get { return _ServiceType; }
            set { _ServiceType = value; }
        }

        public int Time
        {
            get { return _Time; }
            set { _Time = value; }
        } 
        #endregion


        public SetServicesInactivityMonitorCmd(IContentFacade fcd)
            : base(fcd)
        {

        }

        public override bool Execute()
        {
            ((IGuiControllerElement)facade).ServeAppController(this);
            // The result is the done flag as set during the callback. If the controller was null,
            // nothing sets it here.
            return done;
        }

        public override void VisitNotificationsController(INotificationsController controller)
        {
            throw new NotSupportedException();
        }

        public override void VisitAppController(IGuiController controler)
        {
            // A null controller is skipped, and the command is not marked done.
            if (controler != null)
            {
                (controler as PhoneCTIController).SetInactivityMonitor(ServiceType, Time);
                done = true;
            }
        }

        public override void VisitAppSettingsController(IAppSettingsController controller)
        {
            throw new NotSupportedException();
        }

        public override void VisitPropertiesController(IPropertiesController controller)
        {
            throw new NotSupportedException();
        }

    }
}
