/*
 * Registers for SMS. OnSMSRegisterReqResult gives the command outcome, and OnSMSRegisterInfoAns
 * gives an untyped answer that must be cast.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSMSRegisterReq
    {
        void PerformSMSRegisterReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSRegisterReqResult;        
        event EventHandler<DataEventArgs<Object>> OnSMSRegisterInfoAns;
    }
}
