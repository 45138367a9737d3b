/*
 * XMPP controller contract: it logs an XMPPAccount in and out, checks presence, subscription and
 * real names, sends messages and subscribes or unsubscribes users. Incoming messages, presence
 * changes, subscription changes and log items arrive on four events. Commands enter through
 * ServeXMPPController.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;
using QualaZo.Controller.Model.XMPPControllerCommands;
using QualaZo.Model.Logs;
using SeldaRix.Data;

namespace QualaZo.Controller.Model
{
    interface IXMPPController
    {
        void ServeXMPPController(IXMPPControllerCommand command);


        void Login(XMPPAccount XMPPAccount);
        void Logout(XMPPAccount XMPPAccount);

        /// <summary>
        /// CheckPresence returns a nullable bool, so callers must handle null as well as true and
        /// false.
        /// </summary>
        Nullable<bool> CheckPresence(string XMPPUserName);
        void CheckSubscribe(string XMPPUsername);


        string CheckRealName(string XMPPUsername);



        /// <summary>
        /// SendMessage takes the text, a message_id string and the target user name, in that order.
        /// </summary>
        void SendMessage(string message,string message_id, string XMPPUserName);



        /// <summary>
        /// Subscribe needs the account as well as the user name, while Unsubscribe takes only the
        /// user name.
        /// </summary>
        void Subscribe(XMPPAccount XMPPAccount, string XMPPUserName);
        void Unsubscribe(string XMPPUserName);
        
        event EventHandler<DataEventArgs<XMPPMessage>> OnXMPPReciveMessage;
        event EventHandler<DataEventArgs<XMPPPresence>> OnXMPPUserStateChanged;
        event EventHandler<DataEventArgs<XMPPSubscription>> OnXMPPSubscribeChanged;

        event EventHandler<DataEventArgs<IXMPPLogItem>> OnXMPPLog;
    }
}
