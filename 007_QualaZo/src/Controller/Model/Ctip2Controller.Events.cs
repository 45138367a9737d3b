/*
 * Declares the controller's notification events and swaps in a new connection: the previous one is
 * disposed, the waiting list is reset, connect, disconnect and error handlers are attached, and a
 * failed connect goes through the disconnect handler.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model;

namespace QualaZo.Controller.Model
{
    internal partial class Ctip2Controller : ICtip2ControllerTimeout, ICtip2ControllerTimeoutElement, ICtip2Controller, ICtip2ControllerElement, IDisposable, ITimeoutResponder, ITimeoutResponderElement
    {
        /// <summary>
        /// With no access modifier, these two events are private to the class.
        /// </summary>
        event EventHandler<DataEventArgs<ILogInfo>> OnReadyMadeState;
        event EventHandler<EventArgs> OnNoLongerReadyMadeState;

        public event EventHandler<DataEventArgs<IProtocolObjectId>> OnObjectDeleted;

        public event EventHandler<DataEventArgs<IRoute>> OnRouteData;
        /// <summary>
        /// The payload is nullable, so subscribers must handle a null hook-off value.
        /// </summary>
        public event EventHandler<DataEventArgs<EHookOff?>> OnHookOff;

        public event EventHandler<DataEventArgs<string>> OnRemoveInvalidRoute;

        public event EventHandler<DataEventArgs<IConference>> OnConference;

        public event EventHandler OnContactSyncEnded;

        private void AssignConnection(IConnection connection)
        {
            //If assigned connection is already there, Dispose it
            if (iConnection != null)
                iConnection.Dispose();

            InitWaitingList();

            iConnection = connection;
            iConnection.onConnected += new ConnectHandler(DoOnConnected);
            iConnection.onDisconnected += new DisconnectHandler(DoOnDisconnected);
            iConnection.onError += new ErrorHandler(DoOnError);

            // A false result from Connect calls DoOnDisconnected directly, so a failed connect
            // takes the same path as a dropped connection.
            if (iConnection.Connect() == false)
                DoOnDisconnected();
        }
    }
}
