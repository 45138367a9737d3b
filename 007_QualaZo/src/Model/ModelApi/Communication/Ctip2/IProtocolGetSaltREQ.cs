/*
 * Requests a salt. OnGetSaltREQResult gives the command result, while OnSaltFeedback carries the
 * data.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolGetSaltREQ
    {
        void PerformGetSaltREQ(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGetSaltREQResult;
        
    }
}
