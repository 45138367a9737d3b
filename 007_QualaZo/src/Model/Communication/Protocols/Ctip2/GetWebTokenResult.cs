/*
 * Wraps one token string, set by the internal constructor and still replaceable through the public
 * setter.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class GetWebTokenResult
    {
        #region Constructors

        /// <summary>
        /// The token is stored as given, with no check, so null or empty passes through.
        /// </summary>
        internal GetWebTokenResult(string token)
        {
            this.Token = token;
        }

        #endregion Constructors

        #region Public Properties

        public string Token { get; set; }

        #endregion Public Properties
    }
}
