using System;
using SeldaRix.Data;
using QualaZo.Controller.Commands;
using Galrolia.Localization;

namespace QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands
{
    /// <summary>
    /// Implements  abstract command class for EditCgroupController
    /// </summary>
    class EditGroupCmd : IEditGroupControllerCmd
    {

        private Group group;
        private string title;
        private OnGroupEditResultHandler handler;
        private bool isDone = false;

        #region constructors
        /// <summary>
        /// A null facade throws at once, so Execute can always call the facade.
        /// </summary>
        public EditGroupCmd(IEditGroupControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
                // Title starts with a fixed default. Assign Title before Execute to show a
                // different one.
                Title = "Galrolia";
            }
            else
                throw new ArgumentNullException();
        }

        #endregion


        #region  properties
        /// <summary>
        /// Gets and sets group
        /// </summary>
        public Group Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary>
        /// Gets and sets title
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        /// <summary>
        /// Gets and sets handler
        /// </summary>
        public OnGroupEditResultHandler Handler
        {
            get { return handler; }
            set { handler = value; }
        }
        #endregion
        /// <summary>
        /// visit method 
        /// </summary>
        /// <param name="controller"></param>
        public void VisitEditGroupController(IEditGroupController controller)
        {
            // Without both Group and Handler nothing happens and isDone stays false, so Execute
            // keeps returning false.
            if (Group != null && Handler != null)
            {
                bool state = true;

                // A group with no AppUser skips the permission check and the editor opens.
                if (Group.AppUser != null)
                {
                    // Blocked only when the private book is ReadOnly and the public book is
                    // ReadOnly or Limited. Write access on either book allows editing.
                    if(Group.AppUser.PrivateBookPermission == TypeOfPrivatePermission.ReadOnly && 
                        (Group.AppUser.PublicBookPermission == TypeOfPermission.ReadOnly || Group.AppUser.PublicBookPermission == TypeOfPermission.Limited))
                    {
                        // The command is marked done here, so the warning is shown only once.
                        state = false;
                        isDone = true;
                        facade.ShowWarningDialog(I18N.@_("You do not have sufficient access to add any public or private group."));
                    }
                
                }

                if (state)
                {
                    controller.EditGroup(Title, Group, true, Handler);
                    isDone = true;
                }
            }
        }
        /// <summary>
        /// Facade in this level expected to be IEditGroupControllerElement interface
        /// </summary>
        private IEditGroupControllerElement facade = null;
        /// <summary>
        /// Called every time mainController is updated , isDone tells  
        /// </summary>
        /// <returns><see langword="true"></see> command is done and should not be called again</returns>
        public bool Execute()
        {
            // isDone is read after serving, so it becomes true once the editor has been opened
            // or the access warning has been shown.
            facade.ServeEditGroupController(this);
            return isDone;
        }
    }
}
