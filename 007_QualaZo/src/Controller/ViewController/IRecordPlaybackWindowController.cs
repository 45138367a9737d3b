/*
 * Playback window controller: ShowPlaybackWindow takes a title, size and RecordingsCollection, and
 * typed commands arrive through ServeRecordPlaybackController.
 */
using QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands;
using QualaZo.Model.Actions;

namespace QualaZo.Controller.ViewController
{
    public interface IRecordPlaybackWindowController : IRecordPlaybackWindowControllerElement, IUIController
    {
        void ShowPlaybackWindow(string title, int width, int height, RecordingsCollection recordings);
    }

    public interface IRecordPlaybackWindowControllerElement
    {
        void ServeRecordPlaybackController(IRecordPlaybackWindowCtrlCmd cmd);
    }
}
