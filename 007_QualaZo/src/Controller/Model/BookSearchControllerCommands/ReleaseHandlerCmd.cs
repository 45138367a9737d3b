using System;

namespace QualaZo.Controller.Model.BookSearchControllerCommands
{
    using QualaZo.Controller.Model.Redirector;
    /// <summary>
    /// Takes a book stream handler back from the book search controller through its facade.
    /// </summary>
    internal class ReleaseHandlerCmd : IBookSearchControllerCmd
    {
        #region thisAttributes
        IBookStreamHandler handler;
        IBookSearchControllerElement facade = null;
        private bool isDone = false;
        #endregion
        #region life
        public ReleaseHandlerCmd(IBookSearchControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
        #endregion

        public IBookStreamHandler Handler
        {
            get { return handler; }
            set { handler = value; }
        }

        #region IBookSearchControllerCmd Members
        public void VisitBookSearchController(IBookSearchController controller)
        {
            // A null Handler leaves the controller untouched and Execute returns false.
            if (Handler != null)
            {
                controller.Release(Handler);
                this.isDone = true;
            }
        }
        #endregion
        #region IAbstractCommand Members
        public bool Execute()
        {
            // The facade calls VisitBookSearchController, which sets isDone before it is returned.
            facade.ServeBookSearchController(this);
            return isDone;
        }
        #endregion
    }
}
