/*
 * Carries a SetServiceParam and a result handler to the services controller by double dispatch.
 * Execute hands the command to the facade's ServeServicesController, and VisitServicesController
 * forwards both to SetServices. Execute returns bDone, which only that visit sets.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Commands;
using System;

namespace QualaZo.Controller.Model.ServicesControllerCommends
{
    internal class SetServicesCmd : IServicesCmd, IAbstractCommand
    {
        /// <summary>
        /// Passed through unchanged to SetServices; ServicesController checks for null before
        /// invoking it, so leaving it null just drops the result.
        /// </summary>
        public EventHandler<DataEventArgs<ICmdResult>> ResultHandler;

        #region SetServiceParam Param

        SetServiceParam param;
        /// <summary>
        /// Parametr komendy
        /// </summary>
        public SetServiceParam Param { get { return param; } set { param = value; } }
        #endregion

        IContentFacade cFacade = null;
        bool bDone = false;

        /// <summary>
        /// Param starts null, so it must be set before Execute or nothing is sent.
        /// </summary>
        public SetServicesCmd( IContentFacade cFacade )
        {
            if ( cFacade != null )
            {
                this.cFacade = cFacade;
                Param = null;
            }
            else
                throw new System.ArgumentNullException();
        }

        public void VisitServicesController( IServicesController controler )
        {
            // With Param null nothing is sent and bDone stays false; otherwise bDone is whether
            // SetServices sent its command.
            if ( Param != null )
                bDone = controler.SetServices( Param, ResultHandler );
        }

        public bool Execute()
        {
            cFacade.ServeServicesController( this );
            return bDone;
        }
    }
}
