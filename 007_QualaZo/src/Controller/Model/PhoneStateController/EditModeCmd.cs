/*
 * Switches the phone state controller between edit mode and normal mode. Execute passes the
 * command to the facade, which serves it to the phone state controller. The visit calls
 * EnterEditMode when EnterEdit is true, and EnterNormalMode otherwise. Either way isDone becomes
 * true, and Execute returns it.
 */
using System;
using QualaZo.Controller.ViewController;
using QualaZo.Model.ModelApi;
using QualaZo.Properties;
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.Communication.Protocols.Telephone;

namespace QualaZo.Controller.Model.PhoneStateController
{
    using QualaZo.Controller.Model.PhoneStateController.Commands;

    namespace Commands
    {
        class EditModeCmd : IPhoneStateCtrlCmd
        {
            public EditModeCmd(IPhoneStateControllerElement cFacade)
            {
                // A null facade is rejected at once with ArgumentNullException, so Execute can
                // call cFacade without a null check.
                if (cFacade != null)
                {
                    this.cFacade = cFacade;
                    // The default is false, so an unconfigured command puts the phone back into
                    // normal mode.
                    EnterEdit = false;
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }

            private IPhoneStateControllerElement cFacade = null;

            bool isDone = false;

            public bool EnterEdit { get; set; }

            public void VisitPhoneStateController(IPhoneStateController controller)
            {
                if (EnterEdit)
                {
                    controller.EnterEditMode();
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
                // False only when the facade did not call the visit before returning.
                return isDone;
            }
        }
    }
}
