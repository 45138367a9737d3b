using System;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Telephone.Error
{
    class LoginSucces: ILoginSucces
    {
        /// <summary>
        /// Holds the message exactly as given, including null, and is returned unchanged.
        /// </summary>
        private String toString;

        /// <param name="msg">The description of the error.</param>
        public LoginSucces(String msg)
        {
            toString = msg;
        }

        /// <summary>
        /// Returns description of the error.
        /// </summary>
        public override String ToString()
        {
            // May return null when the constructor was given null.
            return toString;
        }
    }
}
