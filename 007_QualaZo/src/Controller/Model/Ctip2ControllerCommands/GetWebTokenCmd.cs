/*
 * Requests a web token through the Ctip2 controller and relays the token feedback the controller
 * raises later to this command's own subscribers. A visit sends GetWebTokenParam only when the
 * controller is logged in. It then subscribes to the controller's OnGetWebTokenFeedback and
 * remembers that controller in feedbackController. ReleaseFeedback undoes the subscription and
 * runs before each new subscription, on a negative result and on timeout. A positive result leaves
 * the subscription in place, so the token can still arrive afterwards.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using log4net;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;



namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    class GetWebTokenCmd : Ctip2AsynCmd, IGetWebTokenCmd
    {
        private EventHandler<DataEventMultiArgs<IGetWebTokenCmd, ICmdResult>> onResult;
        public event EventHandler<DataEventMultiArgs<IGetWebTokenCmd, ICmdResult>> OnResult
        {
            add { onResult += value; }
            remove { onResult -= value; }
        }

        private EventHandler<DataEventArgs<IGetWebTokenCmd>> onTimeOut;
        public event EventHandler<DataEventArgs<IGetWebTokenCmd>> OnTimeOut
        {
            add { onTimeOut += value; }
            remove { onTimeOut -= value; }
        }

        private EventHandler<DataEventArgs<object>> onGetWebTokenFeedback;
        public event EventHandler<DataEventArgs<object>> OnGetWebTokenFeedback
        {
            add { onGetWebTokenFeedback += value; }
            remove { onGetWebTokenFeedback -= value; }
        }

        private GetWebTokenParam param;

        /// <summary>
        /// This holds the controller currently subscribed to for token feedback, or null when no
        /// subscription is held. ReleaseFeedback uses it to unsubscribe from the same object it
        /// subscribed to.
        /// </summary>
        private ICtip2Controller feedbackController;

        #region Constructors
        public GetWebTokenCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            
            // A default parameter is created here, so Param is non-null unless a caller later sets
            // it to null.
            this.Param = new GetWebTokenParam();
            
        }
        #endregion

        #region IGetWebTokenCmd Members

        public QualaZo.Model.Communication.Protocols.Ctip2.Params.GetWebTokenParam Param
        {
            get
            {
                return param;
            }
            set
            {
                param = value;
            }
        }

        #endregion

        #region template methods for Ctip2Cmd

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // If the controller is not logged in, nothing is sent, isDone is not set and no
            // feedback subscription is made.
            if (Param != null && controller.IsLogedIn)
            {
                Param.CId = CId.Value;
                controller.PerformGetWebTokenCmd(Param);

                // Dropping any earlier subscription first keeps a repeated visit from subscribing
                // twice, which would deliver each feedback twice.
                ReleaseFeedback();
                feedbackController = controller;
                controller.OnGetWebTokenFeedback += new EventHandler<DataEventArgs<object>>(controller_OnGetTokenFeedback);
                isDone = true;
            }
        }

        /// <summary>
        /// Forwards the controller's feedback arguments unchanged, but with this command as the
        /// sender.
        /// </summary>
        void controller_OnGetTokenFeedback(object sender, DataEventArgs<object> e)
        {
            if (onGetWebTokenFeedback != null)
            {
                onGetWebTokenFeedback(this, e);
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            // A refused request brings no token. A token that does come clears the controller's
            // subscribers itself, whether it arrives before or after this result.
            if (result is ICmdNegativeResult) ReleaseFeedback();
            if (onResult != null) onResult(this, new DataEventMultiArgs<IGetWebTokenCmd, ICmdResult>(this, result));
        }

        private void ReleaseFeedback()
        {
            if (feedbackController != null)
            {
                // A fresh delegate is enough for removal, because delegates compare equal when
                // they share the same target and method.
                feedbackController.OnGetWebTokenFeedback -= new EventHandler<DataEventArgs<object>>(controller_OnGetTokenFeedback);
                feedbackController = null;
            }
        }

        protected override Boolean DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);

            return isDone;
        }

        protected override void DoOnTimeOut()
        {
            // The subscription is released before OnTimeOut is raised, so handlers of the timeout
            // receive no further feedback from this command.
            ReleaseFeedback();
            if (onTimeOut != null) onTimeOut(this, new DataEventArgs<IGetWebTokenCmd>(this));
        }
        #endregion
    }
}
