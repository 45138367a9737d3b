/*
 * Handshake and login requests. Both return void; OnHandshakeResult and OnLogResult appear in
 * IProtocolAuthorizationEvents.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolAuthorization
    {
        void Handshake();

        void PerformLogCmd(IParam param);
    }

}
