/*
 * Extends the Ctip2 controller with timeout handling. ICtip2ControllerTimeout is both an
 * ICtip2Controller and an ITimeoutResponder, so one object serves Ctip2 commands, accepts
 * ITimeoutCmd visits and receives TimeOutOccured messages. The element interface joins the two
 * command entry points, ServeCtip2Controller and ServeTimeoutResponder, for code that only
 * dispatches commands.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.ModelApi.Communication.Error;

using QualaZo.Model.ModelApi;

using SeldaRix.Data.History;
using System.Windows;
using QualaZo.Model.Logs;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;


using SeldaRix.Data;


namespace QualaZo.Controller.Model
{
    interface ICtip2ControllerTimeout : ICtip2ControllerTimeoutElement, ICtip2Controller, ICtip2ControllerElement, IDisposable, ITimeoutResponder, ITimeoutResponderElement
    {
        /// <summary>
        /// Takes no parameters and returns no value, unlike SendFrame(string). What it sends is
        /// decided by the implementation.
        /// </summary>
        void SendFirstTimeOutFrame();
    }

    /// <summary>
    /// Visitor entry point for commands that reach the exchange controller and, on a timeout, its
    /// timeout responder.
    /// </summary>
    interface ICtip2ControllerTimeoutElement : ICtip2ControllerElement, ITimeoutResponderElement
    {
    }
}
