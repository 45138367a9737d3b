using System;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;


using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.ClientInfoControllerCommands
{
    /// <summary>
    /// Reads the phone type from the client info controller into Type.
    /// </summary>
    internal class GetPhoneTypeCmd : IClientInfoCmd, IAbstractCommand
    {
        /// <summary>
        /// Facades service controller command.
        /// </summary>
        private IContentFacade cFacade = null;
        /// <summary>
        /// Command execution end state flag.
        /// </summary>
        private bool isDone = false;
        /// <summary>
        /// The type of the telephone
        /// </summary>
        public ETerminalType? Type;

        public GetPhoneTypeCmd(IContentFacade cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Client info controller visit case.
        /// </summary>
        /// 
        /// <param name="controller"></param>
        public void VisitClientInfoController(IClientInfoController controller)
        {
            // With no client info, Type stays null and the command reports that it is not done.
            if (controller.ClientInfo != null)
            {
                Type = controller.ClientInfo.PhoneType;
                isDone = true;
            }
        }

        /// <summary>
        /// User related info command executions entry point.
        /// </summary>
        public bool Execute()
        {
            // Cleared first, so a failed run leaves null instead of an earlier phone type.
            Type = null;
            isDone = false;
            cFacade.ServeClientInfoController(this);

            return isDone;
        }
    }
}
