/*
 * Holds one salt string, set by the internal constructor and still writable afterwards.
 */
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class GetSaltResult
    {
        internal GetSaltResult(string salt)
        {
            this.Salt = salt;
        }

        public string Salt { get; set; }
    }
}
