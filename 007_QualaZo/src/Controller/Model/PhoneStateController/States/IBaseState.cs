/*
 * Behaviour of one phone state: each Make call reacts to one input, such as a route change,
 * protocol readiness, confirm, cancel, a selection or a mode change, and acts through the
 * IPhoneStateChange passed in with it. Enter and leave hooks, idle, action and validation calls
 * follow the same pattern.
 */
using QualaZo.Controller.Model.SfxController;
using QualaZo.Model.ModelApi.CallsState;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    internal interface IBaseState : IBaseStateElement
    {
        bool ExLock
        {
            get;
        }

        void MakeOwnRouteState(IPhoneStateChange phoneStateChange, IRouteState data);
        void MakeOwnRouteStatePropChanged(IPhoneStateChange phoneStateChange, string property);
        void MakeHoldedRouteState(IPhoneStateChange phoneStateChange, IRouteState data);
        void MakeProtocolReady(IPhoneStateChange phoneStateChange, bool isReady);
        void MakeCancel(IPhoneStateChange phoneStateChange);
        void MakeConfirm(IPhoneStateChange phoneStateChange);
        void MakeServiceSelected(IPhoneStateChange phoneStateChange, ContactService service, bool force);
        /// <summary>
        /// Raised with a ContactService; IPhoneStateController.OnActiveServiceChanged carries the
        /// same payload type.
        /// </summary>
        event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ContactService>> OnActiveServiceChange;
        void MakeContactSelected(IPhoneStateChange phoneStateChange, Contact phone);
        void MakeRouteStateSelected(IPhoneStateChange phoneStateChange, IRouteState selected);
        void MakeModeChange(IPhoneStateChange phoneStateChange, QualaZo.Model.ModelApi.EAppMode appMode);
        void RestoreDisplay(IPhoneStateChange phoneStateChange);
        void MakeLeaveState(IPhoneStateChange phoneStateChange);
        /// <summary>
        /// Enter and leave hooks get the same IPhoneStateChange, so work done on entry or exit goes
        /// through that interface.
        /// </summary>
        void MakeEnterState(IPhoneStateChange phoneStateChange);
        void MakeIdle(IPhoneStateChange phoneStateController);
        void MakeAction(IPhoneStateChange phoneStateController);
        /// <summary>
        /// The one handler typed on the concrete PhoneStateController rather than
        /// IPhoneStateChange, so callers must hold that class.
        /// </summary>
        void MakeRouteStateRemoved(PhoneStateController phoneStateController, IRouteState route);
        void MakeRouteStateServiceSelected(IPhoneStateChange phoneStateController, IRouteState selected, ContactService service);
        void Validation(IPhoneStateChange phoneStateChange);
        /// <summary>
        /// The only method here that takes no controller argument.
        /// </summary>
        void MakeResetActionParams();
    }

    /// <summary>
    /// A phone state as the screens see it: they receive the current state and only hand it on.
    /// </summary>
    public interface IBaseStateElement
    {
    }
}
