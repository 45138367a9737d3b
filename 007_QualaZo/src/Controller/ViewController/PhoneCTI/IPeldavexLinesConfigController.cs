using System;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.View.ViewApi;
using SeldaRix.Data;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    /// <summary>
    /// Controls the line configuration window and raises RefreshPeldavexLines when the list should be
    /// reloaded.
    /// </summary>
    internal interface IPeldavexConfigLineController : IPeldavexLinesConfigControllerElement
    {
        void Show();
        void Hide();
        void ShowOutLinesWindow();
        event EventHandler RefreshPeldavexLines;
        void UpdateAppUser(AppUser appUser);
    }

    /// <summary>
    /// Entry point through which application commands reach this controller.
    /// </summary>
    internal interface IPeldavexLinesConfigControllerElement
    {
        void ServePeldavexLinesConfigController(AppCommand cmd);

    }

}
