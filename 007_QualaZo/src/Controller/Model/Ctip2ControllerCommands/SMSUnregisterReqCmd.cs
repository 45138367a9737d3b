/*
 * Defines the parameter for an SMS unregister request and the asynchronous command that sends it
 * through the Ctip2 controller. The parameter carries only a CId. When it is serialized with
 * XmlSerializer, its root element is named Unregister_REQ. Executing the command asks the facade
 * to serve it a controller. The visit copies the command's CId into the parameter, sends it once
 * the controller is logged in, and marks the command done. Results and timeouts come in through
 * overrides and are raised to OnResult and OnTimeOut subscribers.
 */
using System;
using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	/// <summary>
	/// SMSUnregister_REQ parameters
	/// </summary>	
	[XmlRoot("Unregister_REQ")]
	public class SMSUnregisterReqParam : IParam
	{
		/// <summary>
		/// Held as a ushort, so the identifier ranges from 0 to 65535.
		/// </summary>
		private ushort cId;
		public ushort CId
		{
			get	{ return this.cId; }
			set { this.cId = value; }
		}
	}
	
	/// <summary>
	/// SMSUnregisterReqCmd command.
	/// </summary>	
	internal class SMSUnregisterReqCmd : Ctip2AsynCmd, ISMSUnregisterReqCmd
	{
		#region events
		/// <summary>
		/// Notifies the result
		/// </summary>
		public event EventHandler<DataEventMultiArgs<ISMSUnregisterReqCmd, ICmdResult>> OnResult;

		/// <summary>
		/// Notifies the timeout
		/// </summary>
		public event EventHandler<DataEventArgs<ISMSUnregisterReqCmd>> OnTimeOut;
		#endregion

		#region data
		/// <summary>
		/// Parameters
		/// </summary>
		private SMSUnregisterReqParam param;
		public SMSUnregisterReqParam Param
		{
			get { return this.param; }
			set { this.param = value; }
		}
		#endregion

		#region life cycle
		/// <summary>
		/// Constructor. 
		/// </summary>
		public SMSUnregisterReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
		{
			// Starts with a default parameter so the command can be sent without further setup.
			this.Param = new SMSUnregisterReqParam();
		}
		#endregion

		#region interface Ctip2AsyncCmd

		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
		{
			// A null Param or a controller that is not logged in skips sending, and isDone is left
			// unchanged by this visit.
			if (this.Param != null && controller.IsLogedIn)
			{
				// Any CId a caller put on Param is replaced by the command's own CId at send time.
				this.Param.CId = this.CId.Value;
				controller.PerformSMSUnregisterReqCmd(this.Param);
				this.isDone = true;
			}
		}

		protected override void DoOnResult(ICmdResult result)
		{
			if (this.OnResult != null)
				this.OnResult(this, new DataEventMultiArgs<ISMSUnregisterReqCmd,ICmdResult>(this, result));
		}

		/// <summary>
		/// Executure the command
		/// </summary>
		/// <returns>whether the command is done</returns>
		protected override bool DoOnExecute()
		{			
			this.cFacade.ServeCtip2Controller(this);
			// Reports isDone after the facade has had the chance to serve the controller.
			return this.isDone;
		}

		protected override void DoOnTimeOut()
		{
			if (this.OnTimeOut != null)
				this.OnTimeOut(this, new DataEventArgs<ISMSUnregisterReqCmd>(this));
		} 
		#endregion
	}
}
