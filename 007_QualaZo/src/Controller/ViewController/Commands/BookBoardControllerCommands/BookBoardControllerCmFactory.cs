/*
 * Holds the IBookBoardController passed to the constructor, which throws ArgumentNullException
 * when that controller is null.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands
{
    class BookBoardControllerCmFactory
    {
        private IBookBoardController facade;

        public BookBoardControllerCmFactory(IBookBoardController facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
    }
}
