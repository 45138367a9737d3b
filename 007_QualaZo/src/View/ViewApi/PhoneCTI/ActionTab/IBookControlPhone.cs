/*
 * Declares a phone book control usable as a WPF control. Callers assign AppUser, call
 * RefreshGroupsList and read the search box, and the control reports user actions through events
 * that carry the chosen items with their BookItemType.
 */
using System;
using System.Collections.Generic;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;

namespace QualaZo.View.ViewApi.PhoneCTI.ActionTab
{
    public interface IBookControlPhone : IWPFControl, IUIControl
    {
        AppUser AppUser
        {
            get;
            set;
        }
        void RefreshGroupsList();
        // operatii (list)
        event EventHandler<DataEventMultiArgs<List<object>, BookItemType, bool>> OnRemoveItems;
        /// <summary>
        /// Unlike OnRemoveItems, the third argument here is a target Group rather than a bool.
        /// </summary>
        event EventHandler<DataEventMultiArgs<List<object>, BookItemType, Group>> OnAddItemsTo;
        // editare (uni)
        event EventHandler<DataEventArgs<object>> OnEditItem;
        event EventHandler<DataEventArgs<List<object>>> OnUpdateItem;
        event EventHandler<DataEventArgs<Contact>> OnSelectedNumber;
        // edit contact
        event EventHandler<DataEventArgs<Contact>> OnEditContact;
        // search box
        SpecialTextBox GetSearchBox();
    }
}
