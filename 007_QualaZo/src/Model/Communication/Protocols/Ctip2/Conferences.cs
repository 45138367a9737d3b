using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System.Diagnostics;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Conf;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{

	#region Protocol class implementation
	/// <summary>
	/// Class for execution of conference commands ADD, BEGIN, DIAL, MUTE or REMOVE, CONF
	/// This class exchangs commands between PBX and the application.
	/// </summary>
    class Conferences : Base, IConferences
	{
        #region OnEvent types

        private delegate void OnConfAnswerEvent(object sender, DataEventArgs<ICmdResult> arg);

        #endregion

        #region Events

        /// <summary>
        /// Event which is to be used to indicate that an answer from CTI server to ADD has been received.
        /// </summary>
		public event EventHandler<DataEventArgs<ICmdResult>> OnAddAnswer;

        /// <summary>
        /// Event which is to be used to indicate that an answer from CTI server to BEGIN has been received.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnBeginAnswer;

        /// <summary>
        /// Event which is to be used to indicate that an answer from CTI server to DIAL has been received.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnDialAnswer;

        /// <summary>
        /// Event which is to be used to indicate that an answer from CTI server to REMOVE has been received.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnRemoveAnswer;

        /// <summary>
        /// Event which is to be used to indicate that an answer from CTI server to MUTE has been received.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnMuteAnswer;

        /// <summary>
        /// Event used to pass on a ConferenceInfo.
        /// </summary>
        public event EventHandler<DataEventArgs<IConference>> OnConference;
		
		#endregion

		#region Constructor
        /// <summary>
        /// Constructor, which initialises the inner class.
        /// </summary>
        public Conferences(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
			: base(pManager, frameWriter, blocker, "Conf")
		{
		}

		#endregion

		#region Parsers

		/// <summary>
		/// All three parsers share the "Conf" scope, so answers to every conference command go
		/// through the single answer handler.
		/// </summary>
		protected override void AddParsers()
		{
		    var parser = new PConf();
			parsingManager.AddParser(parser);

            // Status reports come in unrequested and are passed on through OnConference
            // independently of the pending command.
            var eventParser = new PConfStatus("Conf");
            eventParser.ParsingResult += confStatusParser_ParsingResult;
			parsingManager.AddParser(eventParser);

            var answerParser = new PAnswer("Conf");
			answerParser.ParsingResult += new EventHandler<DataEventArgs<object>>(answerParser_ParsingResult);
			parsingManager.AddParser(answerParser);
		}
		#endregion
        #region SendCmd

		OnConfAnswerEvent _onConfAnswer;

        /// <summary>
        /// This function triggers command execution to the PBX.
        /// </summary>
        public void PerformCmd(IParam param, EConfCommandTypes commandType)
        {
            // A null parameter is ignored without any error or answer event.
            if (param != null)
            {
                switch (commandType)
                {
                    case EConfCommandTypes.ADD:
                        // Only the most recent command's handler is kept, so if a second command
                        // is sent before the first answer arrives, that answer is reported through
                        // the second command's event.
                        _onConfAnswer = (s, a) => { var h = OnAddAnswer; if (h != null) h(s, a); };
                        break;
                    case EConfCommandTypes.BEGIN:
                        _onConfAnswer = (s, a) => { var h = OnBeginAnswer; if (h != null) h(s, a); };
                        break;
                    case EConfCommandTypes.DIAL:
                        _onConfAnswer = (s, a) => { var h = OnDialAnswer; if (h != null) h(s, a); };
                        break;
                    case EConfCommandTypes.MUTE:
                        _onConfAnswer = (s, a) => { var h = OnMuteAnswer; if (h != null) h(s, a); };
                        break;
                    case EConfCommandTypes.REMOVE:
                        _onConfAnswer = (s, a) => { var h = OnRemoveAnswer; if (h != null) h(s, a); };
                        break;
                    default:
                        // Trace.Fail only reports; execution continues and the command is still
                        // sent, answered through whichever handler the previous command left in
                        // place.
                        Trace.Fail("Unknown enum");
                        break;
                }
                Send(param);
            }
        }

        #endregion    
        #region Parsers Event Handlers

        /// <summary>
        /// Event handler triggered by PAnswer to indicate that an answer from the PBX has been received.
        /// Parsed data is then passed on via another event.
        /// </summary>

        void answerParser_ParsingResult(object sender, DataEventArgs<Object> e)
		{
            var res = e.Data as ICmdResult;
            // Answers arriving before any command has been sent, or whose data is not an
            // ICmdResult, are dropped.
            if (_onConfAnswer != null && res != null)
            {
                _onConfAnswer(this, new DataEventArgs<ICmdResult>(res));
            }
        }
  
        private void confStatusParser_ParsingResult(object sender, DataEventArgs<object> e)
        {
            var res = e.Data as IConference;
            if(OnConference != null && res != null)
            {
                OnConference(this, new DataEventArgs<IConference>(res));
            }
        }
        #endregion
	}
	#endregion
}
