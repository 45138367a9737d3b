/*
 * SIP connection control: Init, Connect with account and password, Disconnect, Reconnect and
 * Close, with IsSIPConnected giving the current link state.
 */
using QualaZo.Controller.Model.ServicesControllerCommends;
using SeldaRix.Data;


namespace QualaZo.Controller.Model.SIP
{
    //Commands
    internal interface ISIPController
    {
        bool IsSIPConnected { get; }
        void Connect(string account, string password);
        void Close();
        void Disconnect();
        void Reconnect();
        void Init();
    }
}
