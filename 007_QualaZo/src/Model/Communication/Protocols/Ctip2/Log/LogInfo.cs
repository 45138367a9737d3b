namespace QualaZo.Model.Communication.Protocols.Ctip2.Log
{
  using QualaZo.Model.ModelApi.Communication.Ctip2.Log;

  #region Class LogInfo

  /// <summary>
  /// The Log information
  /// </summary>
  internal class LogInfo : ILogInfo
  {

    #region Properties

    /// <summary>
    /// Gets or sets the type of the log.
    /// </summary>
    /// <value>
    /// The type of the log.
    /// </value>
    public LogType? LogType
    {
      // Every field except IsLogInAgain is nullable, so a value left null means it was not set, as
      // distinct from a zero or false value.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the comment.
    /// </summary>
    /// <value>
    /// The comment.
    /// </value>
    public string Comment
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the ID.
    /// </summary>
    /// <value>
    /// The ID.
    /// </value>
    public int? Id
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the number.
    /// </summary>
    /// <value>
    /// The number.
    /// </value>
    public string Number
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the language.
    /// </summary>
    /// <value>
    /// The language.
    /// </value>
    public ELogLangType? Language
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the licence.
    /// </summary>
    /// <value>
    /// The licence.
    /// </value>
    public ELogLicenceType? Licence
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the pass tmp.
    /// </summary>
    /// <value>
    /// The pass tmp.
    /// </value>
    public bool? PassTmp
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the rec access.
    /// </summary>
    /// <value>
    /// The rec access.
    /// </value>
    public bool? RecAccess
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the app.
    /// </summary>
    /// <value>
    /// The type of the app.
    /// </value>
    public QualaZo.Model.ModelApi.Communication.Ctip2.EVoIPAppType? AppType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is log in again.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is log in again; otherwise, <c>false</c>.
    /// </value>
    public bool IsLogInAgain
    {
      // This is a plain bool, so it defaults to false until set, unlike the nullable fields above.
      get;
      set;
    }

    #endregion
  }

  #endregion
}
