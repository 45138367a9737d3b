/*
 * Declares the services panel: the holder reports each service added or removed as a Contact, and
 * the panel asks through events to turn one off or on.
 */
using System;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
    public interface IServicesPanelControl : IWPFControl
    {
        void ServiceAdded (Contact cb);
        void ServiceRemoved (Contact cb);

        event EventHandler<DataEventArgs<Contact>> OnTurnOffService;
        event EventHandler<DataEventArgs<Contact>> OnTurnOnService;
    }
}
