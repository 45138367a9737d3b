/*
 * Declares the lines list control. The holder asks it to refresh or to react to a list change. It
 * reports adding and deleting lines, record actions and database update requests as events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.View.ViewApi
{
    public interface ILinesControl : IWPFControl
    {
        void RefreshList();

        void ListChanged();

        event EventHandler OnAddNewLine;
        event EventHandler<DataEventArgs<LineItem>> OnDeleteLine;
        /// <summary>
        /// The record events carry object payloads, so handlers have to cast them to the type they
        /// expect.
        /// </summary>
        event EventHandler<DataEventArgs<object>> OnRecordClick;
        event EventHandler<DataEventArgs<object>> OnRecordPick;
        event EventHandler<DataEventArgs<object>> OnRecordPark;
        event EventHandler UpdateDatabase;
    }
}
