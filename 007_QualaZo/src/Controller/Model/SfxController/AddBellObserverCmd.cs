/*
 * Subscribes a caller-supplied handler to an SFX controller's OnIsRinging event. Execute passes
 * the command to the content facade's ServeSfxController, and when that leads to
 * VisitSfxController the handler is added and done records it. Execute then returns done.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.SfxController
{
    internal class AddBellObserverCmd : ISfxCmd, IAbstractCommand
    {
        IContentFacade facade; // to pass this object to it
        /// <summary>
        /// Written only by VisitSfxController and read by Execute, so it tells whether the last
        /// visit actually added a handler.
        /// </summary>
        bool done;
        EventHandler<DataEventArgs<bool>> callback;

        #region LIFECYCLE & MEMBERS
        public AddBellObserverCmd(IContentFacade cFacade)
        {
            // Execute dereferences facade without a check, so a null facade is rejected here.
            if (cFacade != null)
            {
                facade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
        #endregion

        #region ISfxCmd Members

        public EventHandler<DataEventArgs<bool>> IsRingingHandler
        {
            get { return this.callback; }
            set { this.callback = value; }
        }
        
        /// <summary>
        /// Subscribes the ringing handler to the ringing notifications of the controller.
        /// </summary>
        /// <param name="controller">the controller to subscribe to</param>
        public void VisitSfxController(ISfxController controller)
        {
            // Reset on every visit, so a visit with no handler set makes Execute report false.
            done = false;
            if (IsRingingHandler != null)
            {
                controller.OnIsRinging += IsRingingHandler;
                done = true;
            }
        }

        #endregion

        #region IAbstractCommand Members

        public bool Execute()
        {
            facade.ServeSfxController(this);
            return done;
        }

        #endregion
    }

}
