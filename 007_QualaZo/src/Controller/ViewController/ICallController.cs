/*
 * Call controller with three Handle overloads, for a Group, a single Contact or a collection of
 * contact list items, each taking an EMsgWndRequestType.
 */
using System;
using System.Collections.ObjectModel;

using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController
{
    internal interface ICallController : ICallControllerElement, IUIController
    {
        event EventHandler OnConferenceComplete;
        void Handle(SeldaRix.Data.Group obj, EMsgWndRequestType requestType, object phone);
        void Handle(SeldaRix.Data.Contact obj, EMsgWndRequestType requestType, object phone, bool isSelected, DateTime? date, string messageid);
        /// <summary>
        /// The collection form takes confName, createdName and confID in place of a phone object.
        /// </summary>
        void Handle(ObservableCollection<View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.ContactsListItem> contacts, EMsgWndRequestType requestType, bool isSelected, string confName, string createdName, string confID);
    }
}
