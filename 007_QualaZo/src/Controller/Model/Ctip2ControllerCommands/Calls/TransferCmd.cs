/*
 * An asynchronous call-transfer command. When the call controller visits it, it puts its call id
 * on the transfer parameters. It then sends the transfer through the ordinary call path or, in
 * VoIP mode, joins the two SIP calls directly. Execute asks the facade to serve the command and
 * returns whether a visit completed. Results and time-outs reach subscribers through the two
 * events.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal class TransferCmd : Ctip2AsynCmd, ITransferCmd
    {
        public event EventHandler<DataEventMultiArgs<TransferCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<TransferCmd>> OnTimeOut;


        public TransferCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {

        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                Param.CId = CId.Value;

                if (!QualaZo.Properties.GalroliaSettings.Default.IsUsingVOIP)
                {

                    controller.PerformCallCmd(Param);
                }
                else
                {
                    // In VoIP mode both call references are parsed to integers and mapped to SIP
                    // call ids. A reference that fails to parse stays 0 and is looked up as "0".
                    int CRToXfer = 0;
                    Int32.TryParse(Param.CR, out CRToXfer);
                    int? CallIDToXfer = controller.GetCommandFactory().SIPFactory.GetCallIDFromCR(CRToXfer.ToString());
                    int CRToHold = 0;
                    Int32.TryParse(Param.Holded.CR, out CRToHold);
                    int? CallIDToHold = controller.GetCommandFactory().SIPFactory.GetCallIDFromCR(CRToHold.ToString());
                    // The transfer is done locally only when both calls are known to the SIP
                    // layer. The command then reports a null result itself and frees its queue
                    // slot and call id, because the server path is not used. Otherwise it falls
                    // back to the ordinary call command.
                    if (CallIDToHold != null && CallIDToXfer != null)
                    {
                        controller.GetCommandFactory().SIPFactory.XferCall((int)CallIDToXfer, (int)CallIDToHold);
                        Result(null);
                        RemoveFromQueue();
                        ReleaseCId();
                    }
                    else
                    {
                        controller.PerformCallCmd(Param);
                    }
                }

                // This is set on every path through a non-null Param, so DoOnExecute returns true
                // once the visit has run. It stays false when Param is null.
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
                OnResult(this, new DataEventMultiArgs<TransferCmd, ICmdResult>(this, result));
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
                OnTimeOut(this, new DataEventArgs<TransferCmd>(this));
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        #region ITransferCmd Members

        public TransferParam Param
        {
            get;
            set;
        }

        #endregion

        #region ICallCRCmd Members

        public string GetCR()
        {
            return Param.CR ?? String.Empty;
        }

        #endregion
    }
}
