/*
 * Declares the call display control. The holder pushes display, blink and inform data into it and
 * reports the bell and the current state. The control raises plain events for confirm, hold,
 * transfer, abort and mute, and a service event. It also holds the held route and a valid service
 * type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Controller.ViewController;
using QualaZo.Model.ModelApi.DisplayableData;

namespace QualaZo.View.ViewApi
{
    public interface IDisplayControl : IWPFControl
    {
        event EventHandler ConfirmEvent;
        event EventHandler HoldEvent;
        event EventHandler TransferEvent;
        event EventHandler AbortEvent;
        event EventHandler MuteEvent;
        /// <summary>
        /// Pairs the ContactCallOrder with the IRouteState it applies to, so one handler gets both.
        /// </summary>
        event EventHandler<DataEventMultiArgs<ContactCallOrder, IRouteState>> OnService;

		/// <summary>
		/// Holds a System.Type, not an instance.
		/// </summary>
		Type ValidServiceType { get; set; }
        IRouteState HoldedRoute { get; set; }

        void PutOnDisplay(IDisplayData data);
        void PutBlinkData(IDisplayData data);
        void PutInformData(IDisplayData data);
        void AppBellIsActive(Boolean isActive);
        void AppCurrentState(IBaseStateElement currentState);
    }
}
