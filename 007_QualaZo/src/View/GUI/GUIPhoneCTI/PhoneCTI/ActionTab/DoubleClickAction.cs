/*
 * Lists three double-click actions; System supplies the Serializable attribute.
 */
using System;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    [Serializable]
    public enum DoubleClickAction
    {
        ShowCallWnd,
        ShowMsgWnd,
        MakeCall
    }
}
