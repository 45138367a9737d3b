/*
 * Runs a handshake through the CTIP2 protocol object and keeps the server info list it reports.
 * DoRun starts the exchange. The constructor subscribes to the protocol's OnHandshakeResult event,
 * which delivers the list; the list is stored before the base class is notified through
 * DoOnResult.
 */
using System;
using System.Collections.Generic;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Algorithms
{
    class Cmd2Handshake : Cmd2General
    {
        #region Constr
        public Cmd2Handshake( IProtocolCtip2 protocol )
            : base(protocol)
        {
             ctip2Protocol.OnHandshakeResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<List<IServerInfoPart>>>( DoOnHandshakeResult );
        }
        #endregion
        #region Fields

        List<IServerInfoPart> vers = null;

        #endregion
        #region Public
        /// <summary>
        /// Returns null until the handshake result event has arrived.
        /// </summary>
        public List<IServerInfoPart> GetResult()
        {
            return vers;
        }
        #endregion

        #region Private

        private void DoOnHandshakeResult( object sender, DataEventArgs<List<IServerInfoPart>> e )
        {
            this.vers = e.Data;
            DoOnResult();
        }

        protected override void DoRun()
        {
            this.ctip2Protocol.Handshake();
        }

        #endregion
    }
}
