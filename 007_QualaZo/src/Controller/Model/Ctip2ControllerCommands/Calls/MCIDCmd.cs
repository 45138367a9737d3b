/*
 * An asynchronous Ctip2 call command built on Ctip2AsynCmd. DoOnExecute asks the facade to serve
 * the controller, and the visit copies the command's CId into Param before sending Param through
 * PerformCallCmd. DoOnResult and DoOnTimeOut raise OnResult and OnTimeOut, passing this command in
 * the event data so listeners can tell which request the outcome belongs to.
 */
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;


using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    class MCIDCmd : Ctip2AsynCmd, IMCIDCmd, ICallCRCmd
    {
        public event EventHandler<DataEventMultiArgs<MCIDCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<MCIDCmd>> OnTimeOut;
        private MCIDParam m_param = null;
        
        public MCIDCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {

        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without a Param nothing is sent and isDone stays false, so DoOnExecute reports
            // failure.
            if(Param != null)
            {
                Param.CId = CId.Value;
                controller.PerformCallCmd(Param);
                isDone = true;
            }
        }
        protected override void DoOnResult(ICmdResult result)
        {
            if(OnResult!=null)
            {
                OnResult(this, new DataEventMultiArgs<MCIDCmd, ICmdResult>(this, result));
            }
        }
        protected override void DoOnTimeOut()
        {
            if(OnTimeOut!=null)
            {
                OnTimeOut(this, new DataEventArgs<MCIDCmd>(this));
            }
        }

        protected override bool  DoOnExecute()
        {
 	        cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        public QualaZo.Model.Communication.Protocols.Ctip2.Params.MCIDParam Param
        {
            get { return m_param; }
            set { m_param = value; }
        }

        /// <summary>
        /// Returns an empty string instead of null when Param.CR is unset.
        /// </summary>
        public string GetCR()
        {
            return Param.CR==null?string.Empty:Param.CR;
        }
    }
}
