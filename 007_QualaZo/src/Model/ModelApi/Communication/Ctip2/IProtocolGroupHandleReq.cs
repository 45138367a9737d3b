/*
 * Six group requests, each a void Perform method paired with its own ICmdResult event, plus
 * OnGroupEventFeedback for untyped group data.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolGroupHandleReq
    {
        void PerformGroupAddMemberREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupAddMemberReqResult;

        void PerformGroupDelMemberREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupDelMemberReqResult;

        void PerformGroupFreeREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupFreeReqResult;

        void PerformGroupDialREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupDialReqResult;

        void PerformGroupConfAcousticsREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupConfAcousticsReqResult;

        /// <summary>
        /// Named differently from its siblings, but it follows the same pairing of request and
        /// result event.
        /// </summary>
        void PerformProtocolGroupCreateReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupCreateReqResult;

        /// <summary>
        /// An Object payload with no request method of its own, so handlers must cast it.
        /// </summary>
        event EventHandler<DataEventArgs<Object>> OnGroupEventFeedback;
    }
}
