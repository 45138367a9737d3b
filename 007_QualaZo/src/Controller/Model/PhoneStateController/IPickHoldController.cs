/*
 * Services that phone states call back into: switching state or going back, writing to or clearing
 * the display, and issuing call commands such as Pick, Hold, Park, Transfer, Record, RingFWD, Dial
 * and EndCall. Every call command takes an OnCmdResultHandler, an EventHandler over DataEventArgs
 * of ICmdResult, through which the outcome comes back.
 */
using System;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.ViewController;
using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi;
using QualaZo.Controller.ViewController.Commands.MultiControllCommands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.Actions;
using QualaZo.Model.ModelApi.DisplayableData;
using QualaZo.Controller.Model.SfxController;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Controller.Model.PhoneStateController;
using OnCmdResultHandler = System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>>;

namespace QualaZo.Controller.Model.PhoneStateController
{
    /// <summary>
    /// Case passed as Pick's type argument, naming which of three hook or ring situations the pick
    /// is made from.
    /// </summary>
    enum EPickType
    {
        IS_ONHOOK,
        IS_OFFHOOOK,
        AS_RING
    }

    //Commands
    internal interface IPhoneStateChange
    {
        void ChangeState(IBaseState newState);

        void GoBackState();

        void PutOnDisplay(IDisplayData data);

        void CleanDisplay(EPriorityLevel ofPriority);

        void ConnectedTo(string number);

        void PutInMulti(IMultiElement data);

        /// <summary>
        /// Pick takes the caller's own call reference first and the held call's reference,
        /// holdedCR, last.
        /// </summary>
        void Pick(string ownCR, OnCmdResultHandler resultHandler, EPickType type, string holdedCR);

        void Hold(string callReference, OnCmdResultHandler resultHandler);

        /// <summary>
        /// Overload that adds an AppUser, which Dial also takes.
        /// </summary>
        void Hold(string callReference, AppUser appuser, OnCmdResultHandler resultHandler);

        void Park(string callReference, OnCmdResultHandler resultHandler);

        void MCID(string callReference, OnCmdResultHandler resultHandler);

        void Transfer(string callReference, string holdedCallReference, string number, OnCmdResultHandler resultHandler);

        void Record(ERecordingState state, OnCmdResultHandler resultHandler);

        void RingFWD(string callReference, string number, OnCmdResultHandler resultHandler);

        /// <summary>
        /// channel defaults to null, so callers may leave it out; appuser comes before it and has
        /// no default.
        /// </summary>
        void Dial(string number, string callReference, OnCmdResultHandler resultHandler, AppUser appuser, ChannelItem channel = null);

        /// <summary>
        /// reason is a nullable ERelCause, so an end call can be sent without a cause value.
        /// </summary>
        void EndCall(string callReference, ERelCause? reason, string number, OnCmdResultHandler resultHandler);

        void HandsetUp(bool p);

        void HandsetUp(bool p, string detail);

        void MakeBell(bool p);

        bool HasManagablePhone();

        bool RequireManualHandset();

        void ServiceCanBeDone(Type typeOfService);

        string GetLatestDialNumber();
    }
}
