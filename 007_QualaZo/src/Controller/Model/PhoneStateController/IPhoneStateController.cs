/*
 * Contract for the controller that exposes the current phone state: user inputs such as confirm,
 * cancel and contact, route or service selections come in as method calls, the mode moves between
 * normal, edit and multi-select, and changes go back out through events. Commands reach it through
 * ServePhoneStateController on the element interface it extends.
 */
using System;
using System.Collections.Generic;

using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Controller.ViewController;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.PhoneStateController
{
    internal interface IPhoneStateController : IPhoneStateControllerElement
    {
        /// <summary>
        /// Current state typed as the full internal IBaseState, whereas OnStateChanged hands
        /// subscribers only its IBaseStateElement face.
        /// </summary>
        IBaseState State
        {
            get;
        }

        /// <summary>
        /// These inputs have like-named counterparts on IBaseState, such as MakeConfirm, MakeCancel
        /// and MakeRouteStateSelected, each of which also takes an IPhoneStateChange.
        /// </summary>
        void Confirm();
        void Cancel();
        void ContactPhoneSelection(Contact e);
        void RoutStateSelected(IRouteState selected);
        void RouteStateRemoved(IRouteState route);
        void RoutStateServiceSelected(IRouteState Route, ContactService Service);
        void ContactServiceSelected(ContactCallOrder service);

        event EventHandler<DataEventArgs<IBaseStateElement>> OnStateChanged;
        event EventHandler<DataEventArgs<ContactService>> OnActiveServiceChanged;

        /// <summary>
        /// comment, includeElements and handler have the same types, in the same order, as the
        /// parameters of IMultiController.MultiEntered.
        /// </summary>
        void EnterMultiSelectMode(string comment, List<IMultiElement> includeElements, MultiElementsListHandler handler);
        void EnterNormalMode();
        void EnterEditMode();
        void PauseModeTimer(bool isTimeoutOn);

        /// <summary>
        /// The payload types match EnterMultiSelectMode's parameters with a leading bool added.
        /// </summary>
        event EventHandler<DataEventMultiArgs<bool, string, List<IMultiElement>, MultiElementsListHandler>> OnIsInMultiSelectChanged;
        event EventHandler<DataEventArgs<EAppMode>> OnModeChanged;

        void RestoreDisplay();

        string ConnectedWith
        {
            get;
        }

        void HandsetUp(bool p);

        event EventHandler<DataEventArgs<string>> OnConnectedWithChange;
        event EventHandler<DataEventArgs<Type>> OnServiceCanBeDone;
    }

    internal interface IPhoneStateControllerElement
    {
        void ServePhoneStateController(IPhoneStateCtrlCmd cmd);
    }
}
