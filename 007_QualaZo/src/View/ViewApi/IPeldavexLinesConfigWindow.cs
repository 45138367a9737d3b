/*
 * Line list window contract: three events each carry a PeldavexLine to add, edit or delete, and
 * the window can be shown, hidden or reloaded.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Log;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
    public interface IPeldavexLinesConfigWindow
    {
        event EventHandler<DataEventArgs<PeldavexLine>> OnPeldavexLineAdd;
        event EventHandler<DataEventArgs<PeldavexLine>> OnPeldavexLineEdit;
        event EventHandler<DataEventArgs<PeldavexLine>> OnPeldavexLineDelete;

        void ShowWindow();
        void HideWindow();
        void ReloadPeldavexLines();
    }
}
