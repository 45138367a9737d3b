using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Telephone.Error
{
    /// <summary>
    /// Command error; ToString returns the message as given.
    /// </summary>
    internal class CmdError : ICmdError
    {
        private string message;

        public CmdError(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }
}
