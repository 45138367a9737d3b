/*
 * Contact editor: EditContact and EditContactInfo share one signature of title, contact, parent
 * group, untyped groups and result handler, and it also takes contact lookups through
 * IBookStreamHandler.
 */
using QualaZo.Controller.Model.Redirector;
using SeldaRix.Data;
using QualaZo.Controller.ViewController.AccControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IEditContactController : IEditContactControllerElement, IUIController, IBookStreamHandler
    {
        bool EditContact(string sTitle, Contact cButton, Group contactParent, object groups, OnResultHandler handler);
        bool EditContactInfo(string sTitle, Contact cButton, Group contactParent, object groups, OnResultHandler handler);
    }
}
