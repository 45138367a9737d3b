/*
 * Requests a language change. The void method reports back only through OnChangeLangResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolChangeLang
    {
        void PerformChangeLangCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnChangeLangResult;
    }
}
