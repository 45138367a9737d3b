/*
 * Declares a list control over IMultiElement items that the holder fills through
 * ObjectsCollection. Confirm, cancel and removal of one item come back as events.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController;

namespace QualaZo.View.ViewApi
{
    public interface IMultiControl : IWPFControl
    {
        event EventHandler OnConfirm;
        event EventHandler OnCancel;
        event EventHandler<DataEventArgs<IMultiElement>> OnRemove;

        String Comment { get; set; }
        /// <summary>
        /// The collection has a setter, so the holder can replace it whole.
        /// </summary>
        ObservableCollection<IMultiElement> ObjectsCollection { get; set; }
        IMultiElement SelectedItem { get; set; }
    }
}
