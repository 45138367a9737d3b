/*
 * Entry point through which IMultiCtrlCmd commands reach the multi controller, which extends this
 * interface.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.QualaZo_II.Tools;
using System.Windows;
using QualaZo.Controller.ViewController.Commands.MultiControllCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IMultiControllerElement
    {
        void ServeMultiController(IMultiCtrlCmd cmd);
    }
}
