/*
 * Sends a permission request over the CTI link and routes what comes back. PerformCmd hands the
 * parameter to the base Send, while AddParsers registers three parsers on the shared parsing
 * manager: a request parser, an answer parser keyed on "Sync" and a result parser. Answers release
 * the shared blocker and surface as OnGetPermissionReqAnswer. Result records surface unchanged as
 * OnRecord, and errors come out of OnError with an object prefix.
 */
using System;
using System.Linq;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.Communication.Protocols.Ctip2
{
	/// <summary>
	/// Inner class processing GET_PERMISSIONS_REQ request to established CTI server.
	/// </summary>
	class GetPermissionReq : Base, IGetPermissionReq
	{
 	 	#region Constructor

		public GetPermissionReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
			: base(pManager, frameWriter, blocker, "Sync")
		{
        }

        #endregion

        #region Events

        /// <summary>
        /// Overrides the base event; the Error override below raises this one.
        /// </summary>
        public override event System.EventHandler<DataEventArgs<IError>> OnError;

        /// <summary>
        /// Event which is to be used to indicate that an answer from CTI server on GET_PERMISSION_REQ request has been received.
        /// </summary>
        public event System.EventHandler<DataEventArgs<ICmdResult>> OnGetPermissionReqAnswer;

        /// <summary>
        /// Event which passes on the (GET_PERMISSION_REQ - AnswerResult) - Required Permission information.
        /// </summary>
        public event System.EventHandler<DataEventArgs<Object>> OnRecord;
        #endregion

        #region Public functions

        /// <summary>
        /// This function triggers the GET_PERMISSION_REQ command to the CTI server.
        /// </summary>
		public void PerformCmd(IParam param)
        {
            Send(param);
        }

        #endregion

        #region Parsers

        protected override void AddParsers()
		{
			PGetPermissionReq parser = new PGetPermissionReq();
			parsingManager.AddParser(parser);

			PAnswer answerParser = new PAnswer("Sync");
			// The answer parser uses the same "Sync" tag that the constructor passes to the base.
			answerParser.ParsingResult += new EventHandler<DataEventArgs<Object>>(GetPermissionReqAnswer_ParsingResult);
			parsingManager.AddParser(answerParser);

            Parsers.GetPermissionReq.PResult getPermissionResultParser = new Parsers.GetPermissionReq.PResult();
            getPermissionResultParser.ParsingResult += new EventHandler<DataEventArgs<Object>>(GetPermissionReqResult_ParsingResult);
			parsingManager.AddParser(getPermissionResultParser);
        }

       

        #endregion

        #region Parsers Event Handlers

        private void GetPermissionReqResult_ParsingResult(object sender, DataEventArgs<Object> e)
        {
            if (OnRecord != null)
            {
                // The parsed data is forwarded as a plain object without any type check, so
                // subscribers must cast it themselves.
                OnRecord(this, new DataEventArgs<object>(e.Data));
            }
        }

        private void GetPermissionReqAnswer_ParsingResult(object sender, DataEventArgs<Object> e)
		{
			// Break runs before the type and subscriber checks, so the blocker is released for
			// every answer, even one that is not an ICmdResult or has no listener.
			blocker.Break();

			ICmdResult res = e.Data as ICmdResult;
			if (OnGetPermissionReqAnswer != null && res != null)
			{
				OnGetPermissionReqAnswer(this, new DataEventArgs<ICmdResult>(res));
			}
		}

		#endregion

		#region Overridden Abstract Functions

		protected override void Error(IError e)
		{
			if (OnError != null)
			{
                // The incoming error is reduced to its ToString text and rewrapped with an "Object
                // GetPermissionREQ: " prefix, so the original error object is not passed on.
                OnError(this, new DataEventArgs<IError>(new Ctip2.Error.Error("Object GetPermissionREQ: " + e.ToString())));
			} 
		}

	    #endregion
    }
}
