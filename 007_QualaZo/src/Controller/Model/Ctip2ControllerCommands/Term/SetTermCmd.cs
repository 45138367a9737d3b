/*
 * Sends a SetServiceParam to the exchange through the Ctip2 controller's term command path and
 * reports the asynchronous answer through events. DoOnExecute hands the command to the facade,
 * which calls back DoOnVisitCtip2Controller. DoOnResult and DoOnTimeOut raise OnResult or
 * OnTimeOut. Param must be assigned before Execute; otherwise nothing is sent.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Term
{
	class SetTermCmd : Ctip2AsynCmd, ISetHookCmd
	{

		EventHandler<DataEventMultiArgs<SetTermCmd, ICmdResult>> _onResult = null;
		EventHandler<DataEventArgs<SetTermCmd>> _onTimeOut = null;

		SetServiceParam _param;
		public SetTermCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
			: base(cFacade, cidController, true)
		{
		}

		

		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
		{
			// With Param null, nothing is sent and isDone stays false, so Execute reports failure.
			if (null != Param)
			{
				// The command's CId overwrites any CId the caller put in Param, on every visit.
				Param.CId = CId.Value;
				controller.PerformTermCmd(Param);
				// Marks success only after PerformTermCmd was called in this visit.
				isDone = true;
			}
		}

		protected override void DoOnResult(ICmdResult result)
		{
			if (null != _onResult)
			{
				_onResult(this, new DataEventMultiArgs<SetTermCmd, ICmdResult>(this, result));
			}
		}

		protected override void DoOnTimeOut()
		{
			if (null != _onTimeOut)
			{
				_onTimeOut(this, new DataEventArgs<SetTermCmd>(this));
			}
		}

		protected override bool DoOnExecute()
		{
			cFacade.ServeCtip2Controller(this);
			return isDone;
		}

		#region ISetHookCmd
		#region public events implementation
		public event EventHandler<DataEventMultiArgs<SetTermCmd, ICmdResult>> OnResult
		{
			add { this._onResult += value; }
			remove { this._onResult -= value; }
		}

		public event EventHandler<DataEventArgs<SetTermCmd>> OnTimeOut
		{
			add { this._onTimeOut += value; }
			remove { this._onTimeOut -= value; }
		}

		#endregion public events implementation
		#endregion
		public SetServiceParam Param { get => _param; set => _param = value; }
	}
}
