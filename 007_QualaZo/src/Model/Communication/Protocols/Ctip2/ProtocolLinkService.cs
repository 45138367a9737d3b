using System;
using System.IO.Ports;
using PrivaTia.WPF;
using PrivaTia.WPF.SliTabControl;
using PrivaTia.WPF.SliKeypad;
using PrivaTia.WPF.SliMessageBox;
using PrivaTia.WPF.SliManageGroupUserView;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.WPF.Login;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.ModelApi.Communication.Subscribe;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Conditions;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Frames;
using QualaZo.Model.Communication.Protocols.Ctip2.Frames.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Writers;
using QualaZo.Model.Terminal.Subscribers.Bol_Phone_Call;
using QualaZo.Model.Terminal.Subscribers.Bol_Phone_Call.Functionality;
using QualaZo.Model.Terminal.Subscribers.Bol_Phone_Book;
using QualaZo.Model.Terminal.Subscribers.ModeSupport;
using QualaZo.Model.Users.Examples;
using QualaZo.Model.Logs.Ctip2;
using QualaZo.Model.Logs;
using QualaZo.Model;
using QualaZo.Model.Languages;
using QualaZo.Model.Architecture;
using QualaZo.Model.Assemblies;
using QualaZo.Model.Parameters;
using QualaZo.Model.Users;
using QualaZo.Model.Groups;
using QualaZo.Model.WPF.ModeSupport;
using QualaZo.Model.Terminal;
using QualaZo.Model.Terminal.Cards;
using QualaZo.Model.Terminal.Services;
using QualaZo.Settings;
using QualaZo.Settings.Examples;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Protocol link tied to a single IConnection, which is fixed at construction and never
    /// reassigned in this class.
    /// </summary>
    internal class ProtocolLinkService : IProtocolLinkService
    {
        #region Constructors & Destructors
        /// <summary>
        /// A null connection throws ArgumentNullException. The field is assigned before
        /// InitFrameReader and InitFrameWriter run, so both already see the connection.
        /// </summary>
        public ProtocolLinkService(IConnection connection)
        {
            if (connection != null )
            {
                this.connection = connection;

                InitFrameReader();
                InitFrameWriter();
            }
            else
            {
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
        /// <summary>
        /// Set only in the constructor, and non-null once the constructor returns.
        /// </summary>
        private IConnection connection;
        #endregion

        public event EventHandler<DataEventArgs<QualaZo.Model.Logs.ILogItem>> OnLogEvent
        {
            add { }
            remove { }
        }

        public event EventHandler<DataEventArgs<IError>> OnError
        {
            add { }
            remove { }
        }
    }
}
