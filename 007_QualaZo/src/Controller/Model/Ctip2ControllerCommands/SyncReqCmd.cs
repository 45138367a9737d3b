using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2;

using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	/// <summary>
	/// Sync_REQ cmd
	/// </summary>	
	internal class SyncReqCmd : Ctip2AsynCmd, ISyncReqCmd
	{
		#region events
		/// <summary>
		/// Notifies the result
		/// </summary>
		public event EventHandler<DataEventMultiArgs<ISyncReqCmd, ICmdResult>> OnResult;

		/// <summary>
		/// Notifies the timeout
		/// </summary>
		public event EventHandler<DataEventArgs<ISyncReqCmd>> OnTimeOut;
        public event EventHandler<DataEventArgs<ISyncReqResult>> OnRecordsFeedback;
		#endregion

		#region data
		/// <summary>
		/// Parameters
		/// </summary>
		private SyncReqParam param;
		public SyncReqParam Param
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

		#region life cycle
		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="controller"></param>
		public SyncReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
		{
			this.Param = new SyncReqParam();			
		}

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="controller"></param>
        public SyncReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController, string marker, byte limit)
            : base(cFacade, cidController, true)
		{
			this.Param = new SyncReqParam();		
			this.Param.Limit = limit;
			this.Param.Marker = marker;
			// Only this overload sets the sync type; the others leave SyncReqParam's default in
			// place.
			this.Param.SyncType = ETypeOfSync.Book;
		}		

		/// <summary>
		/// Marker is left at the SyncReqParam default here.
		/// </summary>
		public SyncReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController, byte limit)
            : base(cFacade, cidController, true)
		{
			this.Param = new SyncReqParam();
			this.Param.Limit = limit;
		}
		#endregion

		#region interface Ctip2AsyncCmd
		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
		{
			if (this.Param != null && controller.IsLogedIn)
			{
				// CId must already have a value at this point, otherwise Value throws; the request
				// is tagged with it so the reply can be matched.
				this.Param.CId = this.CId.Value;
				controller.PerformSyncReqCmd(this.Param);
				// Marked done only when the controller is logged in and a parameter exists;
				// otherwise Execute returns false and nothing is sent.
				this.isDone = true;
                // Subscribed after the request is sent; any earlier subscription is removed first
                // so running the same command again keeps a single handler.
                controller.OnSyncReqRecordsFeedback -= controller_OnSyncReqRecordsFeedback;
                controller.OnSyncReqRecordsFeedback += controller_OnSyncReqRecordsFeedback;
			}
		}

        /// <summary>
        /// Records carry no CId, so a batch is taken as this command's when it has this command's
        /// sync type; the request gets one batch, after which the handler is removed.
        /// </summary>
        void controller_OnSyncReqRecordsFeedback(object sender, DataEventArgs<ISyncReqResult> e)
        {
            if (e.Data.SyncType != this.Param.SyncType)
                return;
            ((ICtip2Controller)sender).OnSyncReqRecordsFeedback -= controller_OnSyncReqRecordsFeedback;
            if (this.OnRecordsFeedback != null)
                this.OnRecordsFeedback(this, e);
        }

		protected override void DoOnResult(ICmdResult result)
		{
			if (this.OnResult != null)
				this.OnResult(this, new DataEventMultiArgs<ISyncReqCmd,ICmdResult>(this, result));
		}

		protected override bool DoOnExecute()
		{			
			// The facade calls back into DoOnVisitCtip2Controller, which sets isDone, so the value
			// read below reflects that visit.
			this.cFacade.ServeCtip2Controller(this);
			return this.isDone;
		}

		protected override void DoOnTimeOut()
		{
			if (this.OnTimeOut != null)
				this.OnTimeOut(this, new DataEventArgs<ISyncReqCmd>(this));
		} 
		#endregion
	}
}
