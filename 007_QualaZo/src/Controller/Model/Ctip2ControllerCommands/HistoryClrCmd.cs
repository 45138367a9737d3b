/*
 * Sends a HistoryClr request through the Ctip2 controller as an asynchronous command. Execute
 * hands the command to the facade, which serves it a controller to visit. The visit sends the
 * request once that controller is logged in. Results and timeouts come in through the overrides
 * and are passed on to OnResult and OnTimeOut subscribers.
 */
using QualaZo.Model.Communication.Protocols.Ctip2;
using System;
using QualaZo.QualaZo_II.Tools;

using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	/// <summary>
	/// HistoryClr command.
	/// </summary>	
	internal class HistoryClrCmd : Ctip2AsynCmd, IHistoryClrCmd
	{		
		#region events
		/// <summary>
		/// Notifies the result
		/// </summary>
		public event EventHandler<DataEventMultiArgs<IHistoryClrCmd, ICmdResult>> OnResult;

		/// <summary>
		/// Notifies the timeout
		/// </summary>
		public event EventHandler<DataEventArgs<IHistoryClrCmd>> OnTimeOut;
		#endregion

		#region data
		/// <summary>
		/// Parameters
		/// </summary>
		private HistoryClrParam param;
		public HistoryClrParam Param
		{
			get
			{
				return this.param;
			}

			set
			{
				this.param = value;
			}
		}
		#endregion

		#region life cycle
		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="controller"></param>
		public HistoryClrCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
		{
			// A default parameter is created here, so the visit's null check passes unless a
			// caller later sets Param to null.
			this.Param = new HistoryClrParam();			
		}
		#endregion

		#region interface Ctip2AsyncCmd
		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
		{
			// When Param is null or the controller is not logged in, nothing is sent and isDone is
			// not set here.
			if (this.Param != null && controller.IsLogedIn)
			{
				// The command's own CId overwrites any CId already on Param, right before sending.
				this.Param.CId = this.CId.Value;
				controller.PerformHistoryClrCmd(this.Param);
				this.isDone = true;
			}
		}

		protected override void DoOnResult(ICmdResult result)
		{
			// The command itself is both sender and first data item, so handlers can tell which
			// command a result belongs to.
			if (this.OnResult != null)
				this.OnResult(this, new DataEventMultiArgs<IHistoryClrCmd,ICmdResult>(this, result));
		}

		protected override bool DoOnExecute()
		{			
			this.cFacade.ServeCtip2Controller(this);
			// Returns isDone as it stands once ServeCtip2Controller returns.
			return this.isDone;
		}

		protected override void DoOnTimeOut()
		{
			if (this.OnTimeOut != null)
				this.OnTimeOut(this, new DataEventArgs<IHistoryClrCmd>(this));
		} 
		#endregion
	}
}
