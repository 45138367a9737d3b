/*
 * Exposes the protocol's requests as thin entry points on the partial class. Each Perform method
 * passes its IParam unchanged to the PerformCmd of one command field, and results are exposed
 * through DataEventArgs<ICmdResult> events declared beside most entry points. The command fields
 * are instance state of the class, so repeated calls for one request reuse the same command
 * object.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Net.Sockets;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal partial class ProtocolCtip2 : IProtocolCtip2
    {
        #region GroupConfAcousticsReq.
        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupDialReqResult;
        /// <summary>
        /// This is an explicit interface implementation, so it can be called only through an
        /// IProtocolGroupHandleReq reference, not directly on a ProtocolCtip2 variable.
        /// </summary>
        void IProtocolGroupHandleReq.PerformGroupConfAcousticsREQCmd(IParam param)
        {
            groupConfAcousticsReq.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupConfAcousticsReqResult;
        #endregion

        #region GetWebToken.
        /// <summary>
        /// The Perform methods return nothing, so a caller gets any outcome only through the
        /// matching event; a handler attached after that event is raised does not receive the
        /// earlier result.
        /// </summary>
        public void PerformGetWebTokenCmd(IParam param)
        {
            getWebToken.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnGetWebTokenResult;
        #endregion
        #region GetSalt.
        public void PerformGetSaltREQ(IParam param)
        {
            getSaltReq.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnGetSaltREQResult;
        #endregion

        #region UEmployee change password.
        public void PerformChangePassCmd(IParam param)
        {
            changePass.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnChangePassResult;
        #endregion

        #region Set VoIP mode.
        public void PerformSetVOIPModeReq(IParam param)
        {
            setVoIPMode.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnPerformSetVOIPModeReqResult;
        #endregion

        #region Change Lang.
        public void PerformChangeLangCmd(IParam param)
        {
            changeLang.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnChangeLangResult;
        #endregion

        #region Get Permission.
        public void PerformGetPermissionReqCmd(IParam param)
        {
            getpermissionReq.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnGetPermissionReqResult;
        #endregion

        #region SMS SEND.
        public void PerformSMSSendReqCmd(IParam param)
        {
            smssendReq.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSSendReqResult;
        #endregion

        #region HISTORY CLR.
        public void PerformHistoryClrCmd(IParam param)
        {
            historyclr.PerformCmd(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnHistoryClrResult;
        #endregion

        #region Send change Req

        public void PerformSendChangeReqCmd(IParam param)
        {
            sendchangeReq.PerformCmd(param);
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnSendChangeReqResult;
        #endregion

        #region SMS recive ACK.
        /// <summary>
        /// No result event is declared with this request, so callers have nothing here to subscribe
        /// to for its outcome.
        /// </summary>
        public void PerformSMSReceiveAckReqCmd(IParam param)
        {
            receiveAck.PerformCmd(param);
        }
        #endregion


    }
}
