/*
 * Password editor: EditPassword takes a title and a temporaryPassword flag and returns a bool, and
 * OnCancel is raised separately.
 */
using System;

using QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IEditPasswordController : IEditPasswordControllerElement, IUIController
    {
        bool EditPassword(string sTitle, bool temporaryPassword);
        event EventHandler OnCancel;
    }
}
