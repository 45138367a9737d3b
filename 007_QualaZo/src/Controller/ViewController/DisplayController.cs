/*
 * Thin wrapper that forwards a dial number to the view's IDisplay.
 */
using QualaZo.View.ViewApi;

namespace QualaZo.Controller.ViewController
{
    /// <summary>
    /// Sterownik wyświetlacza
    /// </summary>
    internal class DisplayController
    {
        #region Constructors

        public DisplayController(IDisplay display)
        {
            // A null display is not stored and iDisplay stays null, so ShowDialNumber needs a
            // non-null display at construction.
            if(display!=null)
            {
                iDisplay = display;
            }
        }

        #endregion

        #region Public interface

        public void ShowDialNumber(string dialNumber)
        {
            iDisplay.ShowDialNumber(dialNumber);
        }

        #endregion

        IDisplay iDisplay;
    }
}
