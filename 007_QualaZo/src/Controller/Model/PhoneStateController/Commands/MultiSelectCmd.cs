/*
 * Carries a request to switch the phone state controller into multi-select mode or back to normal
 * mode. The caller sets EnterMultiSelect, and for entry also Comment, IncludeElements and Handler,
 * then calls Execute, which passes the command to the facade. When VisitPhoneStateController runs,
 * it forwards those values to EnterMultiSelectMode, or calls EnterNormalMode when EnterMultiSelect
 * is false. The visit sets isDone, and Execute returns it.
 */
using System;
using System.Collections.Generic;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    /// <summary>
    /// Komenda otwierająca/zamykająca tryb zaznaczania elementów, liczący elementy na ekranie.
    /// </summary>
    internal class MultiSelectCmd : IPhoneStateCtrlCmd
    {
        #region Parameters

        /// <summary>
        /// Passed unchanged to EnterMultiSelectMode together with Comment and IncludeElements. It
        /// is read only when EnterMultiSelect is true.
        /// </summary>
        public MultiElementsListHandler Handler;

        IPhoneStateControllerElement cFacade = null;

        /// <summary>
        /// Określa, czy zakańczany, czy otwiwrający mode. True - otwarty, False - zakończony
        /// </summary>
        private bool enterMultiSelect = false;
        public bool EnterMultiSelect
        {
            get { return enterMultiSelect; }
            set { enterMultiSelect = value; }
        }

        /// <summary>
        /// Lista elementów biorących udział w multiselection
        /// </summary>
        List<IMultiElement> includeElements;

        public List<IMultiElement> IncludeElements
        {
            get { return includeElements; }
            set { includeElements = value; }
        }

        string comment;

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        } 
        #endregion


        /// <summary>
        /// Becomes true in either branch of VisitPhoneStateController. Execute returns false only
        /// if the facade never calls back that visit.
        /// </summary>
        bool isDone = false;

        public MultiSelectCmd(IPhoneStateControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
                // A new command defaults to leaving multi-select, so a caller that wants to enter
                // the mode must set EnterMultiSelect to true.
                EnterMultiSelect = false;
            }
            else
            {
                throw new ArgumentNullException();
            }
           

        }

        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            
            if (EnterMultiSelect)
            {
                controller.EnterMultiSelectMode(Comment, IncludeElements, Handler);
                isDone = true;
            }
            else
            {
                controller.EnterNormalMode();
                isDone = true;
            }
        }

        public bool Execute()
        {
            cFacade.ServePhoneStateController(this);
            return isDone;
        }
    }
}
