/*
 * Opens the contact editor for Contact unless the contact's app user lacks the rights to add
 * either private or public contacts, in which case a warning dialog is shown instead. Execute
 * hands the command to the facade and returns isDone, which only VisitEditContactController sets,
 * from the controller's EditContact or EditContactInfo result.
 */
using Galrolia.Localization;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model;
using QualaZo.Controller.ViewController.Dialogs;
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.ViewController.Commands.EditContactControllerCommands
{
    /// <summary>
    /// Editing of all contact properties.
    /// 
    /// Command pattern: Concrete command.
    /// </summary>
    class EditContactCmd : IEditContactControllerCmd
    {
        private IEditContactControllerElement facade = null;
        private bool isDone = false;
       
        /// <summary>
        /// A null facade throws ArgumentNullException. Otherwise Title and Info get defaults, so
        /// the full editor is used instead of the info view unless Info is set afterwards.
        /// </summary>
        public EditContactCmd(IEditContactControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;

                this.Title = "Galrolia";
                this.Info = false;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #region IEditContactControllerCmd Members

        public void VisitEditContactController(IEditContactController controller)
        {
            bool show = true;

            // With no Contact, nothing is shown and isDone keeps its previous value.
            if (Contact != null)
            {
                if (Contact.AppUser != null)
                {
                    // Blocked only when private access is NO_ACCESS and public access is NO_ACCESS
                    // or READ_ONLY. For example, NO_ACCESS private access with read-only public
                    // access shows the warning and skips the editor.
                    if (Contact.AppUser.PrivateBookPermission == TypeOfPrivatePermission.NO_ACCESS &&
                      (Contact.AppUser.PublicBookPermission == TypeOfPermission.NO_ACCESS || Contact.AppUser.PublicBookPermission == TypeOfPermission.READ_ONLY))
                    {
                        show = false;

                        facade.ShowWarningDialog(I18N._("You do not have sufficient access to add any public or private contact."));
                    }
                }

                if (show)
                {
                    if (Info)
                    {
                        isDone = controller.EditContactInfo(Title, Contact, ContactParent, Groups, OnResult);
                    }
                    else
                    {
                        isDone = controller.EditContact(Title, Contact, ContactParent, Groups, OnResult);
                    }
                }
            }
        }

        public bool Execute()
        {
            facade.ServeEditContactController(this);
            // isDone is never reset, so a later Execute that opens no editor returns the earlier
            // result.
            return isDone;
        }

        #endregion

        #region IEditContactControllerCmd Members
        public Contact Contact { get; set; }
        public Group ContactParent { get; set; }
        public Object Groups;
        public String Title { get; set; }
        public Boolean Info { get; set; }
        public OnResultHandler OnResult;
        #endregion
    }
}
