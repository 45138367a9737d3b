/*
 * Ties a protocol link service to one IConnection. The constructor rejects a null connection,
 * stores it and then sets up a frame reader and a frame writer in that order. The service exposes
 * OnLogEvent and OnError through IProtocolLinkService.
 */
using System;
using System.IO.Ports;
using PrivaTia.WPF;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Logs;
using QualaZo.Model;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class ProtocolLinkService : IProtocolLinkService
    {
        #region Constructors & Destructors
        public ProtocolLinkService(IConnection connection)
        {
            if (connection != null )
            {
                // The field is set before the two setup calls, so both can use the connection.
                this.connection = connection;

                InitFrameReader();
                InitFrameWriter();
            }
            else
            {
                // The exception is created without a parameter name.
                throw new ArgumentNullException();
            }
        }
        #endregion

        #region Methods
        #region Algorithm
        private void InitFrameWriter()
        {
            throw new NotImplementedException();
        }

        private void InitFrameReader()
        {
            throw new NotImplementedException();
        }
        #endregion
        #endregion

        #region Fields
        private IConnection connection;
        #endregion

        /// <summary>
        /// The add and remove accessors have empty bodies. Subscribing or unsubscribing a handler
        /// changes nothing, and no reference to the subscriber is kept.
        /// </summary>
        public event EventHandler<DataEventArgs<QualaZo.Model.Logs.ILogItem>> OnLogEvent
        {
            add { }
            remove { }
        }

        /// <summary>
        /// OnError uses the same empty accessors, so handlers attached to it are never stored.
        /// </summary>
        public event EventHandler<DataEventArgs<IError>> OnError
        {
            add { }
            remove { }
        }
    }
}
