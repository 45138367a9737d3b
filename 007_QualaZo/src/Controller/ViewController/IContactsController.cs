/*
 * Contacts list controller: refreshes the list, toggles visibility, observes key presses and takes
 * typed IContactsControllerCmd commands.
 */
using System;

using QualaZo.Controller.Commands;
using QualaZo.Controller.Events;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.Controller.ViewController
{
    internal interface IContactsController : IUIController, IContactsControllerElement, IKeyPressObserver
    {
        void RefreshContactsList();
        /// <summary>
        /// Raised with the chosen Contact; IPhoneStateController.ContactPhoneSelection accepts the
        /// same type.
        /// </summary>
        event EventHandler<DataEventArgs<Contact>> OnPhoneSelection;
        void SetVisibility(bool isVisible);
    }

    internal interface IContactsControllerElement
    {
        void ServeContactsController(IContactsControllerCmd cmd);
    }
   
}
