/*
 * One method sends every conference command, selected by commandType. Five typed ICmdResult events
 * and OnConference report back.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolConferences
    {
        event EventHandler<DataEventArgs<ICmdResult>> OnConfAddResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConfBeginResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConfDialResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConfRemoveResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConfMuteResult;
        /// <summary>
        /// Carries an IConference rather than an ICmdResult, so it delivers conference data, not a
        /// command outcome.
        /// </summary>
        event EventHandler<DataEventArgs<IConference>> OnConference;

        void PerformConfCmd(IParam param, EConfCommandTypes commandType);
    }
}
