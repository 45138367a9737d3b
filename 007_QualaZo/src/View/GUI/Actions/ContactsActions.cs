using System.Windows.Forms;
using Galrolia.ExtendedWindowsControls;

using QualaZo.Model;
using QualaZo.Model.Properties;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication;
using QualaZo.Model.ModelApi.Communication.CTI_Protocol;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;

using QualaZo.Controller.ViewController;
using QualaZo.Controller.Views;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Controller.Views.App;
using QualaZo.Controller.Model;

using QualaZo.View.ViewApi;
using QualaZo.QualaZo_II.Controller.Model;
using QualaZo.QualaZo_II.View.GUI.App;
using QualaZo.Controller.Model.CTI_ProtocolController.Commands;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Controller;
using QualaZo.Controller.Model.CtipControllerCommands;
using System.Web;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Telephone;
using QualaZo.View.GUI.Common;
using QualaZo.QualaZo_II.View.GUI.Common;
using QualaZo.Controller.Model.ContactsModel;
using QualaZo.Model.ModelApi.Data;
using QualaZo.Controller.Views.OutlookLike;
using Galrolia.Interop.IA2;
using Localization;
namespace QualaZo.View.GUI.Actions
{
    /// <summary>
    /// Actions for the contacts view; it adds no behaviour of its own and relies entirely on
    /// FormsActions.
    /// </summary>
    public class ContactsActions : FormsActions
    {
        public ContactsActions()
            : base()
        {
        }
    }
}
