/*
 * Edit window contract: Edit opens a PeldavexLine under a title, OnResult returns the edited line,
 * and OnAddLine pairs a line with a LineParam.
 */
using System;
using System.Collections.ObjectModel;
using QualaZo.Model.CallsState;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
    public interface IPeldavexLinesConfigEditWindow : IWindow, IUIControl
    {
        void Edit(string Title, PeldavexLine Linia);
        void HideWindow();

		event EventHandler<DataEventArgs<PeldavexLine>> OnResult;

		event EventHandler<DataEventMultiArgs<PeldavexLine, LineParam>> OnAddLine;

		/// <summary>
		/// Supplies the LineParam list that the window offers.
		/// </summary>
		void UpdateLineList(ObservableCollection<LineParam> LineList);
		void UpdateLineUsed();
    }
}
