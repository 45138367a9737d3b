/*
 * A command error that also carries a licence-type string, set once in the constructor and
 * readable through LicType; ToString appends it to the base text after one space.
 */
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Telephone.Error
{
    /// <summary>
    /// Login Error (command error)
    /// </summary>
    internal class LoginError : CmdError, ILoginError
    {
        private string licType;

        public LoginError(string message, string licType): base(message)
        {
            this.licType = licType;
        }

        public override string ToString()
        {
            return base.ToString() + " " + LicType;
        }

        #region ILoginError Members

        public string LicType
        {
            get { return licType; }
        }

        #endregion ILoginError Members
    }
}
