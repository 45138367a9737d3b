/*
 * Declares two XMPP account windows. The editor takes an XMPPAccount and returns an XMPPAccount
 * through OnResult. The subscription window is fed a checked account through OnXMPPAccountChecked
 * and reports a string result or a string error.
 */
using System;
using System.Windows;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model;

namespace QualaZo.View.ViewApi
{
    public interface IXMPPEditAccountControl: IWindow
    {
        void Edit(String Title, XMPPAccount Konto);

        event EventHandler<DataEventArgs<XMPPAccount>> OnResult;
    }

    public interface IXMPPSubscribeAccountControl : IWindow
    {
        void OnXMPPAccountChecked(XMPPAccountForSubscribe XMPPAccount);

        event EventHandler<DataEventArgs<String>> OnResult;
        event EventHandler<DataEventArgs<String>> OnError;
    }
}
