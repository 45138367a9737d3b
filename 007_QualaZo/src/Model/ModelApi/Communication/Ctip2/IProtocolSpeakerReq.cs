/*
 * Sends a speaker request whose outcome arrives only through OnSpeakerReqResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSpeakerReq
    {
        void PerformSpeakerReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSpeakerReqResult;
    }
}
