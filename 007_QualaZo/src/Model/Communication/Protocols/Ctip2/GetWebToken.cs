namespace QualaZo.Model.Communication.Protocols.Ctip2
{
  using System;
  using QualaZo.Model.Communication.Protocols.Ctip2.Error;
  using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.GetWebToken;

  /// <summary>
  /// Object created when a request is to be sent to the QualaZo
  /// </summary>
  internal class GetWebToken : Base, IGetWebToken
  {
    /// <summary>
    /// This event is invoked if a token result was received
    /// </summary>
    public event EventHandler<QualaZo_II.Tools.DataEventArgs<object>> OnToken;

    /// <summary>
    /// This event is invoked if a frame was sent correctly and the answer was received
    /// </summary>
    public event EventHandler<QualaZo_II.Tools.DataEventArgs<ModelApi.Communication.ICmdResult>> OnGetWebTokenAnswer;

    /// <summary>
    /// This event is invoked if resend counter expired
    /// </summary>
    public override event EventHandler<QualaZo_II.Tools.DataEventArgs<ModelApi.Communication.Error.IError>> OnError;

    /// <summary>
    /// Initializes a new instance of the <see cref="GetWebToken"/> class.
    /// </summary>
    /// <param name="pManager">The parsing manager.</param>
    /// <param name="frameWriter">The frame writer.</param>
    /// <param name="blocker">The blocker.</param>
    public GetWebToken(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
      : base(pManager, frameWriter, blocker, "Log")
    {
    }

    /// <summary>
    /// Performs the CMD.
    /// </summary>
    /// <param name="param">The parameter.</param>
    public void PerformCmd(Params.IParam param)
    {
      // The answer and the token come back through the parsers registered in AddParsers, not as a
      // return value, so callers must subscribe to OnGetWebTokenAnswer and OnToken before sending.
      this.Send(param);
    }

    /// <summary>
    /// Adds the parsers.
    /// </summary>
    protected override void AddParsers()
    {
      Parsers.PGetWebToken getWebTokenParser = new Parsers.PGetWebToken();
      this.parsingManager.AddParser(getWebTokenParser);

      // This answer parser is registered under the same "Log" name passed to the base constructor,
      // so the answer to this request reaches GetWebTokenAnswer_ParsingResult.
      Parsers.Common.PAnswer log = new Parsers.Common.PAnswer("Log");
      log.ParsingResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<object>>(this.GetWebTokenAnswer_ParsingResult);
      this.parsingManager.AddParser(log);

      PResult getWebTokenResult = new PResult();
      getWebTokenResult.ParsingResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<object>>(this.GetTokenResult_ParsingResult);
      this.parsingManager.AddParser(getWebTokenResult);
    }

    /// <summary>
    /// Handles the ParsingResult event of the GetWebTokenResult control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void GetTokenResult_ParsingResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
    {
      // The token payload is passed on untyped as the original event arguments; subscribers must
      // cast Data themselves.
      if (this.OnToken != null)
      {
        this.OnToken(this, e);
      }
    }

    /// <summary>
    /// Handles the ParsingResult event of the GetWebToken control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void GetWebTokenAnswer_ParsingResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
    {
      // The blocker is released before the cast, so the wait ends even when the answer is not an
      // ICmdResult and no event is raised.
      this.blocker.Break();
      ModelApi.Communication.ICmdResult param = e.Data as ModelApi.Communication.ICmdResult;
      if (this.OnGetWebTokenAnswer != null && param != null)
      {
        this.OnGetWebTokenAnswer(this, new QualaZo_II.Tools.DataEventArgs<ModelApi.Communication.ICmdResult>(param));
      }
    }

    /// <summary>
    /// Handles the <see cref="E:OnError" /> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected override void Error(ModelApi.Communication.Error.IError e)
    {
      if (this.OnError != null)
      {
        // The error text is prefixed with the object name so the source of the failure shows in
        // the message.
        this.OnError(this, new QualaZo_II.Tools.DataEventArgs<ModelApi.Communication.Error.IError>(new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error("Object GetWebToken: " + e.ToString())));
      }
    }
  }
}
