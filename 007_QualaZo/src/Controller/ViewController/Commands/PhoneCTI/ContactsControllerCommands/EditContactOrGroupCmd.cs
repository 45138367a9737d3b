/*
 * Asks the contacts controller to open an edit of the object held in Item. Execute passes the
 * command to the facade, which serves the contacts controller. When that controller is a phone
 * contacts controller, the visit calls EditContactOrGroup with false as the second argument.
 * Execute then returns isDone.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands
{
    using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
    using QualaZo.Controller.ViewController.PhoneCTI;
    internal class EditContactOrGroupCmd : IContactsControllerCmd
    {
        #region thisAttributes
        private object m_item;
        private IContactsControllerElement facade = null;
        private bool isDone = false;
        #endregion
        #region Life
        public EditContactOrGroupCmd(IContactsControllerElement facade)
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
        #endregion
        #region IContactsControllerCmd Members
        public void VisitContactsController(IContactsController controller)
        {
            // After the first visit isDone is true, so later visits do not edit again. isDone is
            // also set when the controller is not a phone controller, so true means the command
            // was visited, not that an edit happened.
            if (!isDone)
                if (controller is IContactsControllerPhone)
                {
                    (controller as IContactsControllerPhone).EditContactOrGroup(this.Item,false);
                }
            isDone = true;
        }
        #endregion
        #region IAbstractCommand Members
        public bool Execute()
        {
            this.facade.ServeContactsController(this);
            return isDone;
        }
        #endregion

        public object Item
        {
            get { return this.m_item; }
            set { this.m_item = value; }
        }
    }
}
