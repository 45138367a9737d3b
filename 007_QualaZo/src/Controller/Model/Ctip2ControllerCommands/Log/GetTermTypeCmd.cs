/*
 * Requests a terminal's type through the Ctip2 controller's log command path and reports the
 * asynchronous answer to subscribers. DoOnExecute hands the command to the facade, which calls
 * back DoOnVisitCtip2Controller. That visit sends a GetTermTypeParam built from CId. DoOnResult
 * and DoOnTimeOut override base-class hooks and raise OnResult or OnTimeOut with this command as
 * the sender.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params.LogInnerParam;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Log
{
	/// <summary>
	/// Request to the exchange's log stream answered by a result or a timeout.
	/// </summary>
	interface IGetTermTypeCmd : ICtip2AsynCmd
	{
	}

	class GetTermTypeCmd : Ctip2AsynCmd, IGetTermTypeCmd
	{
		EventHandler<DataEventMultiArgs<GetTermTypeCmd, ICmdResult>> _onResult = null;
		EventHandler<DataEventArgs<GetTermTypeCmd>> _onTimeOut = null;

		public GetTermTypeCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) : base(cFacade, cidController, true)
		{
		}
		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
		{
			// CId must hold a value by the time the controller visits, because its Value is copied
			// into the request.
			GetTermTypeParam param = new GetTermTypeParam() { CId = this.CId.Value };
			controller.PerformLogCmd(param);
			// isDone is set only after the request is handed off, so DoOnExecute returns true only
			// if the visit ran during ServeCtip2Controller.
			isDone = true;
		}

		protected override void DoOnResult(ICmdResult result)
		{
			if (null != _onResult)
			{
				// Subscribers receive the command itself together with the result, so they can
				// tell which request was answered.
				_onResult(this, new DataEventMultiArgs<GetTermTypeCmd, ICmdResult>(this, result));
			}
		}
		protected override bool DoOnExecute()
		{
			cFacade.ServeCtip2Controller(this);
			return isDone;
		}

		protected override void DoOnTimeOut()
		{
			if (null != _onTimeOut)
			{
				_onTimeOut(this, new DataEventArgs<GetTermTypeCmd>(this));
			}
		}
		#region IGetTermTypeCmd members
		/// <summary>
		/// Explicit accessors keep the backing delegates private, so only this class can raise
		/// these events.
		/// </summary>
		public event EventHandler<DataEventMultiArgs<GetTermTypeCmd, ICmdResult>> OnResult
		{
			add { this._onResult += value; }
			remove { this._onResult -= value; }
		}

		public event EventHandler<DataEventArgs<GetTermTypeCmd>> OnTimeOut
		{
			add { this._onTimeOut += value; }
			remove { this._onTimeOut -= value; }
		}


		#endregion IGetTermTypeCmd members

	}
}
