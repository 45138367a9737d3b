/*
 * Declares the contact editor window, which also searches the book as an IBookSearcher. Edit takes
 * a contact, its parent group and an untyped groups object. OnResult returns the outcome.
 */
using System;
using System.Windows;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
    public interface IEditContactControl : IWindow, IBookSearcher
    {
        String Comment { get; set; }

        void Edit(String Title, Contact cb, Group contactParent, object groups);

        event EventHandler<DataEventMultiArgs<Group, String, Contact>> OnResult;

        event EventHandler<DataEventArgs<Boolean>> IsVisibleCh;
    }
}
