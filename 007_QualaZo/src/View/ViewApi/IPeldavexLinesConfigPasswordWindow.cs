/*
 * Password window contract: Settings receives a LineParam and a PeldavexLine under a title, and
 * OnResult returns them with a string.
 */
using System;
using QualaZo.Model.CallsState;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
    public interface IPeldavexLinesConfigPasswordWindow : IWindow, IUIControl
    {
        void Settings(string Title, LineParam Linia, PeldavexLine peldavexLine);
        void HideWindow();

		event EventHandler<DataEventMultiArgs<LineParam, string, PeldavexLine>> OnResult;
    }
}
