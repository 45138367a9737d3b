/*
 * Settings controller: shows settings in dialog or non-dialog form, receives services and
 * multimedia availability, and raises events for closing settings and cancelling logging.
 */
using System;

using SeldaRix.Data;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController
{
    internal interface IAppSettingsController : IAppSettingsControllerElement
    {
		event EventHandler OnCloseSettings;
		event EventHandler OnCancelLogging;
        void Services(Group gServices);
		void MultimediaEnabled(bool isAvailbe, bool store);
        /// <summary>
        /// Same signature as ICanvasController.ShowSettings.
        /// </summary>
        bool? ShowSettings(bool dialogMode, SettingsType settingsType);
        bool AudioActive { get; set; }
    }
}
