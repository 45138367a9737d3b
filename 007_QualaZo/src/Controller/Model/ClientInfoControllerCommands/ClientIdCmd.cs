/*
 * A command that reports a waiting party's id through a client info controller. Execute passes the
 * command to the content facade's ServeClientInfoController and then returns isDone. isDone stays
 * false until VisitClientInfoController runs with WaitingForInfo set, and then holds what the
 * controller's NotifyAboutId returned.
 */
using QualaZo.Model.ModelApi;

namespace QualaZo.Controller.Model.ClientInfoControllerCommands
{
    class ClientIdCmd : IClientInfoCmd
    {
        #region properties

        // członek
        private IWaitingForInfo waitingForInfo;

        // właściwości
        public IWaitingForInfo WaitingForInfo { get => waitingForInfo; set => waitingForInfo = value; }

        #endregion
        private bool isDone = false;
        private IContentFacade cFacade = null;

        /// <summary>
        /// The facade is required because Execute calls it without checking for null.
        /// </summary>
        public ClientIdCmd( IContentFacade cFacade )
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }

        #region IClientInfoCmd Members
        /// <returns>If this command has been served</returns>
        public bool Execute()
        {
            cFacade.ServeClientInfoController( this );
            return isDone;
        }

        public void VisitClientInfoController(IClientInfoController  controller) 
        {
            // With no WaitingForInfo the visit does nothing and isDone keeps its earlier value.
            if( WaitingForInfo != null )
            {
                isDone = controller.NotifyAboutId( WaitingForInfo );
            }
	    }
	    #endregion
    }
}
