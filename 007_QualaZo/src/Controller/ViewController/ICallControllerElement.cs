/*
 * AppCommand entry point for the call controller, which extends this interface.
 */
using QualaZo.Controller.ViewController.Commands;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.Controller.ViewController
{
    internal interface ICallControllerElement
    {
        void ServeCallController(AppCommand cmd);
    }
}
