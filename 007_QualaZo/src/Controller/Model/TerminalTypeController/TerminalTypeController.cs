/*
 * Checks the terminal type reported in client information. It holds the command factory given at
 * construction, and a null factory throws. OnIdArrive accepts five terminal types. For a null info
 * or any other type, it raises the invalid-terminal event and returns false.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.Model.TerminalTypeController
{
    /// <summary>
    /// Tymczasowy kontroler typu terminala, obsługujący nieprawidłowe typy
    /// </summary>
    internal class TerminalTypeController
    {
        CommandFactory factory;

        #region Events
        event EventHandler onInvalidTerminal;
        internal event EventHandler OnInvalidTerminalEvent
        {
            add { onInvalidTerminal += value; }
            remove { onInvalidTerminal -= value; }
        }
        #endregion


        internal TerminalTypeController(CommandFactory cFactory)
        {
            if (cFactory != null)
            {
                this.factory = cFactory;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Returns true only for CTS, Sub, CTSoIP, SuboIP or SubISDN. A null info counts as
        /// invalid.
        /// </summary>
        public bool OnIdArrive(IClientInfo info)
        {
            bool result = true;
            if (info != null)
            {
                switch (info.PhoneType)
                {
                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ETerminalType.CTS:
                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ETerminalType.Sub:
                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ETerminalType.CTSoIP:
                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ETerminalType.SuboIP:
                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ETerminalType.SubISDN:
                        break;
                    default:
                        InvalidTerminal();
                        result = false;
                        break;
                }
                
            }
            else
            {
                InvalidTerminal();
                result = false;
            }
            return result;
        }

        void InvalidTerminal()
        {
            if (onInvalidTerminal != null)
            {
                // Handlers receive a null EventArgs, so they must not read the second argument.
                onInvalidTerminal(this, null);
            }
        }

    }
}
