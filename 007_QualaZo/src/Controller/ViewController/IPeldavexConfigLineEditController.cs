/*
 * Declares the edit controller contract: it opens a PeldavexLine for editing under a title,
 * reports the outcome through a result delegate, and takes commands through its element interface.
 */
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.Controller.ViewController.Commands.PeldavexLinesConfigControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IPeldavexConfigLineEditController : IPeldavexConfigLineEditControllerElement, IUIController
    {
		bool EditConfigLine(string sTitle, PeldavexLine LiniaPeldavex, OnPeldavexEditResultHandler OnResult);
		void UpdateAppUser(AppUser AppUser);
    }
    internal interface IPeldavexConfigLineEditControllerElement
    {
        void ServePeldavexConfigLineEditController(IPeldavexLinesConfigEditControllerCmd cmd);
    }
    /// <summary>
    /// Result callback that carries the edited PeldavexLine in DataEventArgs.
    /// </summary>
    internal delegate void OnPeldavexEditResultHandler(object sender, DataEventArgs<PeldavexLine> e);

}
