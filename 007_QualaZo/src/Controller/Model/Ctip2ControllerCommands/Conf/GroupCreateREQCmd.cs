/*
 * An asynchronous CTIP2 command that sends a group-create request and reports back through events.
 * DoOnExecute asks the facade to route the command to the CTIP2 controller. The visit stamps the
 * request with the command's CId, sends it, marks the command done and subscribes to the
 * controller's group event feedback. Only CallsGroupEvent payloads from that feedback are
 * forwarded to this command's own subscribers. Results and timeouts delivered by the base class
 * are raised as OnResult and OnTimeOut, with this command as the data.
 */
using log4net;
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    class GroupCreateREQCmd : Ctip2AsynCmd, IGroupCreateREQCmd
    {
        #region IGroupCreateREQCmd Members

        public QualaZo.Model.Communication.Protocols.Ctip2.Params.GroupCreateREQParam Param
        {
            get;
            set;
        }

        /// <summary>
        /// Wynikiem wykonania komendy jest ICmdResult
        /// </summary>
        public event EventHandler<DataEventMultiArgs<GroupCreateREQCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<CallsGroupEvent>> OnGroupEventFeedback;

        /// <summary>
        /// Informuje o wyst¹pieniu wyjatku czasowego 
        /// </summary>
        public event EventHandler<DataEventArgs<GroupCreateREQCmd>> OnTimeOut;

        #endregion

        public GroupCreateREQCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {

        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // With no Param, nothing is sent and isDone keeps its previous value.
            if (Param != null)
            {
                // The request is given the command's own CId before it goes to the controller.
                Param.CId = this.CId.Value;
                controller.PerformGroupCreateREQCmd(Param);
                this.isDone = true;
                // Removing the handler before adding it keeps a single subscription if the command
                // is visited more than once, so each feedback event is forwarded only once.
                controller.OnGroupEventFeedback -= controller_OnGroupEventFeedback;
                controller.OnGroupEventFeedback += controller_OnGroupEventFeedback;
            }
        }
        private void controller_OnGroupEventFeedback(object sender, DataEventArgs<Object> e)
        {
            // Payloads of any other type are dropped, as is everything when no one is subscribed.
            if (OnGroupEventFeedback != null &&
                e.Data is CallsGroupEvent)
            {
                OnGroupEventFeedback(this, new DataEventArgs<CallsGroupEvent>(e.Data as CallsGroupEvent));
            }


        }
        protected override void DoOnResult(ICmdResult result)
        {

            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<GroupCreateREQCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<GroupCreateREQCmd>(this));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            // This returns the flag set by the visit. The return is only meaningful if
            // ServeCtip2Controller calls back before it returns.
            return isDone;
        }
    }
    }
