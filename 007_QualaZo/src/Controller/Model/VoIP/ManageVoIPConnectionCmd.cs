/*
 * Connects or disconnects VoIP depending on On. The choice is made when the VoIP controller visits
 * the command.
 */
using QualaZo.Controller.ViewController;
using QualaZo.Model.ModelApi;
using QualaZo.Model.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Controller.Commands;
using QualaZo.Properties;
using QualaZo.Model.ModelApi.Communication.Telephone;
using QualaZo.Controller.Model.VoIP;

namespace QualaZo.Controller.Model.VoIP
{
    class ManageVoIPConnectionCmd : VoIPCmd
    {
        internal bool On { get; set; }

        internal ManageVoIPConnectionCmd(IContentFacade cFacade)
            : base(cFacade)
        {
            // Defaults to disconnect, so On must be set to true before running to connect.
            On = false;
        }

        override public void VisitVoIPController(IVoIPController controller)
        {
            if (On)
            {
                controller.Connect();
                // done is set in both branches; it says the controller was visited, not that the
                // connection succeeded.
                done = true;
            }
            else
            {
                controller.Disconnect();
                done = true;
            }
        }
    }
}
