using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Log;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
    /// <summary>
    /// Window for output lines; its events carry a LineItem rather than an PeldavexLine.
    /// </summary>
    interface IPeldavexOutLinesConfigWindow
    {
        event EventHandler<DataEventArgs<LineItem>> OnPeldavexLineAdd;
        event EventHandler<DataEventArgs<LineItem>> OnPeldavexLineDelete;

		/// <summary>
		/// Loads the window content for the given user.
		/// </summary>
		void Fill(AppUser user);
        void ShowWindow();
        void HideWindow();
        void ReloadPeldavexLines();
    }
}
