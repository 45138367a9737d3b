/*
 * Lists three tray-click actions; System supplies the Serializable attribute.
 */
using System;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    [Serializable]
    public enum TrayClickAction
    {
        ShowBoth,
        ShowHistory,
        ShowMsgWnd
    }
}
