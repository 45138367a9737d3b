/*
 * Creates VoIP commands, each bound to the one IContentFacade given to the constructor. Every Get
 * method builds a new command instance; nothing is cached or shared between calls.
 */
using System;

namespace QualaZo.Controller.Model.VoIP
{
    /// <summary>
    /// Builds the VoIP commands, each served by the same facade.
    /// </summary>
    internal class VoIPCommandFactory
    {
        /// <summary>
        /// Checked once in the constructor, so no product method passes a null facade to a command
        /// constructor.
        /// </summary>
        private IContentFacade facade = null;

        public VoIPCommandFactory(IContentFacade facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public GetDevicesAvailbeCmd GetGetDevicesAvailbeCmd()
        {
            // A fresh command per call, so settings made on one command do not carry over to the
            // next.
            return new GetDevicesAvailbeCmd(facade);
        }

        public ManageVoIPConnectionCmd GetManageVoIPConnectionCmd()
        {
            return new ManageVoIPConnectionCmd(facade);
        }

        public GetVoIPPbxAvailbeCmd GetGetVoIPPbxAvailbeCmd()
        {
            return new GetVoIPPbxAvailbeCmd(facade);
        }

        public ShowLastErrorCmd GetShowLastErrorCmd()
        {
            return new ShowLastErrorCmd(facade);
        }

        public ManageVoIPObserverCmd GetManageVoIPObserverCmd()
        {
            return new ManageVoIPObserverCmd(facade);
        }
    }
}
