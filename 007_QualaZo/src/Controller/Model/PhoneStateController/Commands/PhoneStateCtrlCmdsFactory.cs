/*
 * Builds the phone-state controller commands, each bound to the one IPhoneStateControllerElement
 * facade given at construction. Every getter creates a new command instance on each call, so
 * callers never share a command object and can set each one's inputs on their own before executing
 * it.
 */
using System;
using QualaZo.Model.ModelApi.CallsState;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    class PhoneStateCtrlCmdsFactory
    {
        /// <summary>
        /// Shared by every command this factory creates; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        private IPhoneStateControllerElement cFacade = null;

        /// <summary>
        /// Rejects a null facade up front with ArgumentNullException, so no command produced later
        /// by this factory can hold a null facade.
        /// </summary>
        public PhoneStateCtrlCmdsFactory(IPhoneStateControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Each call returns a fresh ServiceSelectedCmd; the getters below follow the same pattern
        /// and differ only in the command type.
        /// </summary>
        public ServiceSelectedCmd GetServiceSelectedCmd()
        {
            ServiceSelectedCmd cmd = new ServiceSelectedCmd(cFacade);
            return cmd;
        }
        public CancelSelectedCmd GetCancelSelectedCmd()
        {
            CancelSelectedCmd cmd = new CancelSelectedCmd(cFacade);
            return cmd;
        }
        public ConfirmSelectedCmd GetConfirmSelectedCmd()
        {
            ConfirmSelectedCmd cmd = new ConfirmSelectedCmd(cFacade);
            return cmd;
        }
        public PickUpDownHandsetCmd GetPickUpDownHandsetCmd()
        {
            PickUpDownHandsetCmd cmd = new PickUpDownHandsetCmd(cFacade);
            return cmd;
        }

        public ContactPhoneSelectedCmd GetContactPhoneSelectedCmd()
        {
            ContactPhoneSelectedCmd cmd = new ContactPhoneSelectedCmd(cFacade);
            return cmd;
        }

        public RoutStateSelectedCmd GetRoutStateSelectedCmd()
        {
            RoutStateSelectedCmd cmd = new RoutStateSelectedCmd(cFacade);
            return cmd;
        }
        public RouteStateRemovedCmd GetRouteStateRemovedCmd()
        {
            RouteStateRemovedCmd cmd = new RouteStateRemovedCmd(cFacade);
            return cmd;
        }
        /// <summary>
        /// The observer add and remove commands are built the same way and receive nothing but the
        /// facade; the factory itself attaches no handlers.
        /// </summary>
        public AddStateObserverCmd GetAddStateObserverCmd()
        {
            AddStateObserverCmd cmd = new AddStateObserverCmd(cFacade);
            return cmd;
        }
        public RemoveStateObserverCmd GetRemoveStateObserverCmd()
        {
            RemoveStateObserverCmd cmd = new RemoveStateObserverCmd(cFacade);
            return cmd;
        }
        public AddAppModeObserverCmd GetAddAppModeObserverCmd()
        {
            AddAppModeObserverCmd cmd = new AddAppModeObserverCmd(cFacade);
            return cmd;
        }
        public MultiSelectCmd GetMultiSelectCmd()
        {
            MultiSelectCmd cmd = new MultiSelectCmd(cFacade);
            return cmd;
        }
        public EditModeCmd GetEditModeCmd()
        {
            EditModeCmd cmd = new EditModeCmd(cFacade);
            return cmd;
        }
        public PauseModeTimerCmd GetPauseModeTimerCmd()
        {
            PauseModeTimerCmd cmd = new PauseModeTimerCmd(cFacade);
            return cmd;
        }
        /// <summary>
        /// Named without the Cmd suffix, unlike its neighbours, but it likewise returns a new
        /// RestoreDisplayCmd.
        /// </summary>
        public RestoreDisplayCmd GetRestoreDisplay()
        {
            RestoreDisplayCmd cmd = new RestoreDisplayCmd(cFacade);
            return cmd;
        }

        /// <summary>
        /// The method name spells Rout while the returned type is RouteStateServiceSelectedCmd;
        /// callers must use the name as written.
        /// </summary>
        public RouteStateServiceSelectedCmd GetRoutStateServiceSelectedCmd()
        {
            RouteStateServiceSelectedCmd cmd = new RouteStateServiceSelectedCmd(cFacade);
            return cmd;
        }

        public AddConnectedWithObserverCmd GetAddConnectedWithObserverCmd()
        {
            AddConnectedWithObserverCmd cmd = new AddConnectedWithObserverCmd(cFacade);
            return cmd;
        }

        public AddActiveServiceObserverCmd GetAddActiveServiceObserverCmd()
        {
            AddActiveServiceObserverCmd cmd = new AddActiveServiceObserverCmd(cFacade);
            return cmd;
        }
        public DialingCmd GetDialingCmd()
        {
            DialingCmd cmd = new DialingCmd(cFacade);
            return cmd;
        }


        /// <summary>
        /// Like the rest, this returns a new instance on every call, bound to the shared facade.
        /// </summary>
        public AddServiceCanBeDoneObserverCmd GetAddServiceCanBeDoneObserverCmd()
        {
            AddServiceCanBeDoneObserverCmd cmd = new AddServiceCanBeDoneObserverCmd(cFacade);
            return cmd;
        }

    }
}
