using QualaZo.Controller.Commands;
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.ViewController.Commands.PeldavexLinesConfigControllerCommands
{
    class PeldavexLinesConfigEditCmd : IPeldavexLinesConfigEditControllerCmd, IAbstractCommand
    {
        private IPeldavexConfigLineEditControllerElement facade;
        public OnPeldavexEditResultHandler OnResult = null;
        
        public String Title { get; set; }

        private bool isDone = false;


        /* Constructor: PeldavexEditCmd
         * ------------------------------------------------------------------
         * Description:
         *      Parmetrized class constructor
         */
        public PeldavexLinesConfigEditCmd(IPeldavexConfigLineEditControllerElement facade)
        {
            // A null facade throws at construction, so Execute can call it without a null check.
            if (facade != null)
            {
                this.facade = facade;
                this.Title = "Galrolia";
                this.PeldavexLine = null;
            }
            else
                throw new ArgumentNullException();
        }

        public void VisitPeldavexLinesConfigController(IPeldavexConfigLineEditController controller)
        {
            // EditConfigLine receives PeldavexLine as set by the caller, which stays null unless
            // assigned.
            isDone = controller.EditConfigLine(Title, PeldavexLine, OnResult);
        }

        public bool Execute()
        {
            facade.ServePeldavexConfigLineEditController(this);

            // isDone is set only in VisitPeldavexLinesConfigController. If the facade does not call
            // back before returning, this stays false.
            return isDone;
        }
        #region IPeldavexLinesConfigEditControllerCmd Members

        public PeldavexLine PeldavexLine
        {
            get;
            set;
        }

        #endregion
    }
}
