/*
 * Sends a database find request through the Ctip2 controller and reports its outcome through
 * events. DoOnExecute hands the command to the facade, and the facade calls the visit back. The
 * visit stamps the request with this command's CId and issues PerformDBCmd. DoOnResult raises a
 * later result as OnResult, and DoOnTimeOut raises a timeout as OnTimeOut, each with this command
 * as both sender and payload.
 */
using QualaZo.Model.Communication;
using QualaZo.Model.Communication.Protocols;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.DB
{
	//============ FIND ==============
	class FindSubCmd : Ctip2AsynCmd, IFindSubCmd
	{
		public event EventHandler<DataEventMultiArgs<IFindSubCmd, ICmdResult>> OnResult;
		public event EventHandler<DataEventArgs<IFindSubCmd>> OnTimeOut;


		public FindSubCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
			: base(cFacade, cidController, true)
		{
			// Param defaults to a find over INT_NUMBERS. Callers may change it or replace it, and
			// a null Param makes the visit send nothing.
			Param = new DBFindParam();
			Param.Source = EDBFindSource.INT_NUMBERS;
		}

		public DBFindParam Param { get; set; }



		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
		{
			// A request goes out only when Param is set and the controller reports a login;
			// otherwise isDone keeps its value, and DoOnExecute returns it.
			if (Param != null && controller.IsLogedIn)
			{
				Param.CId = CId.Value;
				controller.PerformDBCmd(Param);
				isDone = true;
			}
		}




		protected override void DoOnResult(ICmdResult result)
		{
			if (OnResult != null)
			{
				OnResult(this, new DataEventMultiArgs<IFindSubCmd, ICmdResult>(this, result));
			}
		}

		protected override bool DoOnExecute()
		{
			cFacade.ServeCtip2Controller(this);
			return isDone;
		}

		protected override void DoOnTimeOut()
		{
			if (OnTimeOut != null)
			{
				OnTimeOut(this, new DataEventArgs<IFindSubCmd>(this));
			}
		}
	}
}
