/*
 * Contacts form actions with no behaviour of their own; everything comes from FormsActions.
 */
using System.Windows.Forms;

using QualaZo.Model;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;

using QualaZo.Controller.ViewController;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Controller.Model;

using QualaZo.View.ViewApi;
using QualaZo.Properties;
using System.Web;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Telephone;
namespace QualaZo.View.GUI.Actions
{
    public class ContactsActions : FormsActions
    {
        /// <summary>
        /// Only forwards to the parameterless FormsActions constructor.
        /// </summary>
        public ContactsActions()
            : base()
        {
        }
    }
}
