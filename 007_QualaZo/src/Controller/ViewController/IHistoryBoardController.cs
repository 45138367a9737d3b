/*
 * History board controller: takes the AppUser and a collection of HistoryItem entries, and raises
 * AddContactToConference with a Contact.
 */
using System.Collections.Generic;
using SeldaRix.Data;
using SeldaRix.Data.History;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.ViewController
{
    internal interface IHistoryBoardController : IUIController
    {
        void UpdateAppUser(AppUser appUser);
        void UpdateItems(ICollection<HistoryItem> items);

        event System.EventHandler<DataEventArgs<Contact>> AddContactToConference;
    }
}
