/*
 * VoIP controller contract: it connects and disconnects, reports audio and VoIP availability and
 * the connection state, sets input and output audio devices, switches audio on or off and keeps a
 * set of IVoIPObserver parties. IVoIPCmd commands reach it through ServeVoIPController.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model.ServicesControllerCommends;

namespace QualaZo.Controller.Model.VoIP
{

    /// <summary>
    /// Unlike the Visit-style commands for the other controllers, IVoIPCmd does not extend
    /// IAbstractCommand.
    /// </summary>
    internal interface IVoIPCmd
    {
        void VisitVoIPController(IVoIPController controller);
       
    }

    //Commands
    internal interface IVoIPController : IVoIPControllerElement, IDisposable
    {
        bool AudioAvailbe { get; }
        bool VoIPAvailbe { get; }
        bool IsVoIPConnected { get; }
        void Connect();
        void Disconnect();
        /// <summary>
        /// The add flag chooses between registering and removing the given IVoIPObserver.
        /// </summary>
        void ManageObserver(bool add, IVoIPObserver observer);
        void SetAudioDevice(int InputDevice, int OutputDevice);
        void SetAudioActive(bool isActive);
        void ObserveState();
        void ShowErrorMsg();
    }

    /// <summary>
    /// Party that registers with the VoIP controller through ManageObserver (the log monitor,
    /// the multimedia controller).
    /// </summary>
    public interface IVoIPObserver
    {
    }

    internal interface IVoIPControllerElement
    {
        void ServeVoIPController(IVoIPCmd command);
    }

}
