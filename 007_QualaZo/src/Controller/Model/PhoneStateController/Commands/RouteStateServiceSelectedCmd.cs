using System;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Controller.Commands;
using SeldaRix.Data;
using QualaZo.Controller.Model.Ctip2ControllerCommands;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
	/// <summary>
	/// Command to route state changed.
	/// </summary>
	internal class RouteStateServiceSelectedCmd : IPhoneStateCtrlCmd
	{
		#region data
		/// <summary>
		/// the callback objects contiained
		/// </summary>
		private IPhoneStateControllerElement cFacade = null;
		
		/// <summary>
		/// marks the cmd as done.
		/// </summary>
		private bool isDone = false;
		
		private IRouteState route;
		public IRouteState Route
		{
			get { return route; }
			set { route = value; }
		}
		
		private ContactService service;
		public ContactService Service
		{
			get { return service; }
			set { service = value; }
		}
		
		#endregion
		
		#region life cycle
		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="cFacade">the phone state controller</param>
		public RouteStateServiceSelectedCmd(IPhoneStateControllerElement cFacade)
		{
			// The facade is required because Execute dispatches through it.
			if (cFacade != null)
			{
				this.cFacade = cFacade;
			}
			else
			{
				throw new global::System.ArgumentNullException();
			}
		}
		#endregion
		
		#region interface IPhoneStateCtrlCmd
		
		public void VisitPhoneStateController(IPhoneStateController controller)
		{
			// A stop-ringing service is let through even without a route, so Route may be null
			// when passed on; any other case needs a route.
			if (Route != null || Service is ContactStopRinging)
			{
				// isDone is set only after the controller call returns, so an exception there
				// leaves the command reported as not done.
				controller.RoutStateServiceSelected(Route, Service);
				
				this.isDone = true;
			}
		}
		
		#endregion
		
		#region interface IAbstractCommand
		/// <summary>
		/// Executure the command
		/// </summary>
		/// <returns>whether the command is done</returns>
		public bool Execute()
		{
			// Reset on every run so a repeated Execute reports only its own outcome; it becomes
			// true only if the controller visits this command and the guard passes.
			this.isDone = false;
			this.cFacade.ServePhoneStateController(this);
			return isDone;
		}
		#endregion
	}
}
