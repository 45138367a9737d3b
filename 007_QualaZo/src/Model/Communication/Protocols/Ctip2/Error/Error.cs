/*
 * Wraps a text message as an IError whose ToString returns that message unchanged.
 */
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Error
{
    class Error : IError
    {
        private string mesage;

        public Error(string message)
        {
            mesage = message;
        }

        #region IError Members

        public override string ToString()
        {
            return mesage;
        }

        #endregion
    }
}
