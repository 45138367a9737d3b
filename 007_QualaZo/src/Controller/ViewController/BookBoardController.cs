/*
 * Book board view controller: a UI controller with a visibility switch that takes
 * IBookBoardControllerCmd commands through its element interface.
 */
using QualaZo.Controller.Commands;
using SeldaRix.Data;
using QualaZo.Controller.Events;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IBookBoardController : IUIController, IBookBoardControllerElement
    {
        void SetVisibility(bool isVisible); 
    }
    
    internal interface IBookBoardControllerElement
    {
        void ServeBookBoardController(IBookBoardControllerCmd cmd);
    }
}
