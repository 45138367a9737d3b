/*
 * Extends IRoute with timing, history and transfer details, and raises PropertyChanged so that
 * observers see changes. It keeps start, state-change and end times, an ElapsedTime refreshed
 * through UpdateElapsed, the OldCr and OldState lists, nullable previous states and route type,
 * and a settable link to a route held underneath. PromoteCR reports its outcome as a bool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QualaZo.Model.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.CallsState {
    public interface IRouteState : IRoute, INotifyPropertyChanged {
        DateTime StartPoint { get; }
        DateTime ChangeStatePoint { get; }
        DateTime EndPoint { get; }
        bool IsOwnState { get; }
        TimeSpan ElapsedTime { get; }
        ETransferState TransferState { get; }
        List<uint> OldCr { get; }
        List<ECallState> OldState { get; }
        ECallState? PreviousState { get; }
        ERouteType? RouteType { get; }
        bool IsAssociated { get; }
        void UpdateElapsed();
        bool PromoteCR();

        event EventHandler HoldRejectedEvent;

        bool IsNormalField { get;  }
        ECallDirection? PredictedDirection { get; }
        IRouteState HoldedRouteUnder { get; set; }
        List<CallSide> TransferedSides { get; }
        ECallState? PreviousActiveState { get; }
        ISideCalled BaseDestination { get; }
    }
}
