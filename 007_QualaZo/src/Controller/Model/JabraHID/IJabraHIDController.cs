/*
 * Control surface for a HID device: paired Initialize and Uninitialize calls, plus ringer, hook
 * and online switches that each return the return-code type nested in the concrete controller
 * class.
 */
using System;

using QualaZo.Controller.Model.VoIP;


namespace QualaZo.Controller.Model.JabraHID
{
    //Commands
    internal interface IJabraHIDController
    {
        void Initialize();
        void Uninitialize();

        /// <summary>
        /// Ringer and hook each come in two forms: one addresses a single UInt16 deviceID, the
        /// other a UInt16 prodID.
        /// </summary>
        JabraHIDController.Jabra_ReturnCode SetRinger(UInt16 deviceID, bool ringer);
        JabraHIDController.Jabra_ReturnCode SetProductRinger(UInt16 prodID, bool ringer);

        JabraHIDController.Jabra_ReturnCode SetHookOff(UInt16 deviceID, bool hookOff);
        JabraHIDController.Jabra_ReturnCode SetProductHookOff(UInt16 prodID, bool ringer);

        JabraHIDController.Jabra_ReturnCode SetOnline(UInt16 deviceID, bool online);

    }
}
