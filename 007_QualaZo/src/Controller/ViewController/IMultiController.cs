/*
 * Multi-selection controller: MultiEntered starts from a comment, initial elements and a handler,
 * and Add takes one IMultiElement.
 */
using System.Collections.Generic;

using QualaZo.Controller.ViewController.Commands.MultiControllCommands;
using QualaZo.Model.ModelApi;

namespace QualaZo.Controller.ViewController
{
    internal interface IMultiController : IMultiControllerElement, IUIController
    {
        void MultiEntered(string comment, List<IMultiElement> includeElements, MultiElementsListHandler e);
        void Add(IMultiElement element);
    }

     
}
