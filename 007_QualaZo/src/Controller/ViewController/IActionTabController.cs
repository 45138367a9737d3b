/*
 * Action tab controller: receives events through IController, routes AppCommand objects to itself
 * and to the contacts, history, book, dial and favourites boards, and raises plain EventHandler
 * events for settings, about, report, update and similar choices, with OnHistoryActivate carrying
 * a bool.
 */
using System;

using QualaZo.Controller.Events;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model.ServicesControllerCommends;

namespace QualaZo.Controller.ViewController
{
    internal interface IActionTabController : IController, IActionTabControllerElement, IUIController
    {
        void SendVisitors();
        void IsHistoryModified();
        bool IsHistoryVisible();

		void NotifyInLostCall();
        void EndConferenceGathering();
        /// <summary>
        /// Read-write, so the contacts controller can be assigned after the tab controller exists.
        /// </summary>
        IContactsController ContactsController
        {
            get;
            set;
        }

        event EventHandler<DataEventArgs<bool>> OnHistoryActivate;
		event EventHandler OnConferenceClose;
        event EventHandler OnShowSettings;
        event EventHandler OnGoToWeb;
        event EventHandler OnKillWindow;
        event EventHandler OnUpdate;
        event EventHandler OnSendReportClick;
        event EventHandler OnShowAboutWindow;
        void BlockKeyDown(bool p);
    }
    
    internal interface IActionTabControllerElement
    {
        /// <summary>
        /// Every Serve method here takes the general AppCommand; a class that also implements
        /// IContactsControllerElement gets two ServeContactsController overloads told apart by
        /// argument type.
        /// </summary>
        void ServeActionTabController(AppCommand command);
        
        void ServeContactsController(AppCommand command);
        void ServeHistoryBoardController(AppCommand command);
        void ServeBookBoardController(AppCommand command);
        void ServeDialBoardController(AppCommand command);
        void ServeFavoriteContactsController(AppCommand cmd);
        void ServeFavoriteGroupsController(AppCommand cmd);
    }
}
