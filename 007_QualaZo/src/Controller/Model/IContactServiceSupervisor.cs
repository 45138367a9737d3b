/*
 * Declares a disposable supervisor that receives the contact services group and single added or
 * removed contacts, and raises OnUpdateService with a contact.
 */
using System;

using QualaZo.Controller.AppSettings;

using SeldaRix.Data;

namespace QualaZo.Controller.Model
{
    internal interface IContactServiceSupervisor : IDisposable
    {
        void ContactServices(Group services);
        void ContactServiceAdded(Contact cb);
        void ContactServiceRemoved(Contact cb);

        event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<Contact>> OnUpdateService;
    }
}
