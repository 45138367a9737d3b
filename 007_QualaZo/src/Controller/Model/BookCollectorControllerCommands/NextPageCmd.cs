using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.BookCollectorControllerCommands
{
    /// <summary>
    /// Abstract class for book collector commands
    /// </summary>
    abstract class BaseBookCmd : IBookCmd, QualaZo.Controller.Commands.IAbstractCommand
    {
        /// <summary>
        /// Set by the constructor without a null check. Execute throws if it is null.
        /// </summary>
        protected IBookCollectorControllerElement facade;

        /// <summary>
        /// Execute the command 
        /// </summary>
        /// <returns>true- successful execution <br></br> 
        /// false- if execution isn't completed due to some error</returns>
        public abstract bool Execute();        
        
        public abstract void VisitBookCollectorController(IBookCollectorController controller);

        /// <summary>
        /// done is never reset, so once it is true a reused command keeps returning true.
        /// </summary>
        protected bool done = false;


        internal BaseBookCmd(IBookCollectorControllerElement cFacade)
        {
            facade = cFacade;
        }
    }


    /// <summary>
    /// Command for transfer to the next page
    /// </summary>
    class NextPageCmd : BaseBookCmd
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade">Reference at boook collector controller facade</param>
        internal NextPageCmd(IBookCollectorControllerElement cFacade)
            : base(cFacade)
        {            
        }


        public override bool Execute()
        {
            facade.ServeBookCollectorController(this);

            return done;            
        }

        public override void VisitBookCollectorController(IBookCollectorController controller)
        {
            // While the controller is busy nothing happens and Execute returns false, so the
            // caller can tell the page did not change.
            if (!controller.IsProcessing)
            {
                // NewSubset is called before GoNextPage. This order is kept here and should not be
                // swapped.
                controller.NewSubset();

                controller.GoNextPage();

                done = true;
            }
        }        
    }   

    /// <summary>
    /// Command for closing list
    /// </summary>
    class CloseListCmd : BaseBookCmd
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade"></param>
        internal CloseListCmd(IBookCollectorControllerElement cFacade)
            : base(cFacade)
        {
            
        }

        public override bool Execute()
        {
            facade.ServeBookCollectorController(this);

            return done;
        }

        public override void VisitBookCollectorController(IBookCollectorController controller)
        {
            // Closing is unconditional and always reports success, even while processing.
            controller.MarkClosed();
            done = true;
        }
    }
}
