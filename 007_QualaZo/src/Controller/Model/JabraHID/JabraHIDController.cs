/*
 * Wraps a native HID headset library through P/Invoke. Initialize registers five static callbacks,
 * and the library then uses them to report the first device scan, each attach and removal, and
 * button input. Each device callback refreshes the static device array through FillDevicesList,
 * keeps a per-device state list in step, and re-picks the product ID saved in the application
 * settings so that it names an attached product. Button callbacks are passed on as static events
 * with a null sender. The Set methods write the flag into the cached state and then call the
 * native setter; the product variants first turn a product ID into a device ID.
 */
using System;

namespace QualaZo.Controller.Model.JabraHID
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    using QualaZo.Controller.Commands;
    using QualaZo.Model.ModelApi;
    using QualaZo.QualaZo_II.Tools;

    internal class JabraHIDController : IJabraHIDController, IReadyMadeObserver
    {
        #region Jabra enums
        
        /// <summary>
        /// Translated button input that the native library passes to ButtonInDataTranslated;
        /// Undefined is 0 and the other members follow in declaration order.
        /// </summary>
        [Flags]
        public enum Jabra_HidInput : int
        {
            Undefined = 0,

            OffHook,

            Mute,

            Flash,

            Redial,

            Key0,
            Key1,
            Key2,
            Key3,
            Key4,
            Key5,
            Key6,
            Key7,
            Key8,
            Key9,

            KeyStar,

            KeyPound,

            KeyClear
        }

        /// <summary>
        /// Result of the native setters, with Return_Ok as 0; the wrapper methods also return
        /// Device_Invalid themselves when a device cannot be resolved or lacks the feature.
        /// </summary>
        [Flags]
        public enum Jabra_ReturnCode : int
        {
            Return_Ok = 0,

            Device_Unknown,

            Device_Invalid
        }

        #endregion

        #region Jabra function pointers
        /// <summary>
        /// The callback delegates use Cdecl, the same convention as the imports, so the native side
        /// can call the static handlers below directly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstScanForDevicesDoneFunc();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DeviceAttachedFunc(Jabra_DeviceInfo deviceInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DeviceRemovedFunc(ushort deviceID);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ButtonInDataRawHidFunc(ushort deviceID, ushort usagePage, ushort usage, bool buttonInData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ButtonInDataTranslatedFunc(ushort deviceID, Jabra_HidInput translatedInData, bool buttonInData);

        #endregion

        #region Jabra HID SDK adapter section

        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Jabra_Initialize(FirstScanForDevicesDoneFunc firstScanDone, DeviceAttachedFunc deviceAttached, DeviceRemovedFunc deviceRemoved,  ButtonInDataRawHidFunc buttonInDataRawHid, ButtonInDataTranslatedFunc buttonInDataTranslated, uint instance);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Jabra_Uninitialize();
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Jabra_IsFirstScanForDevicesDone();
        [DllImport("JabraNativeHid.dll", CallingConvention= CallingConvention.Cdecl)]
        public static extern bool Jabra_IsDeviceAttached(ushort deviceID);
        /// <summary>
        /// The native side sets count to the number of attached devices and fills the caller's
        /// array in place; FillDevicesList calls it twice, once to learn the count and once to
        /// fill.
        /// </summary>
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Jabra_GetAttachedJabraDevices(ref int count, [In, Out] Jabra_DeviceInfo[] deviceInfoList);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint Jabra_GetInstance();
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Jabra_ReturnCode Jabra_SetOffHook(ushort deviceID, bool offHook);
        /// <summary>
        /// Private, so callers reach it only through SetRinger, which checks
        /// Jabra_IsRingerSupported first.
        /// </summary>
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Jabra_ReturnCode Jabra_SetRinger(ushort deviceID, bool ringer);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Jabra_IsRingerSupported(ushort deviceID);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Jabra_ReturnCode Jabra_SetMute(ushort deviceID, bool mute);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Jabra_IsMuteSupported(ushort deviceID);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Jabra_ReturnCode Jabra_SetHold(ushort deviceID, bool hold);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Jabra_IsHoldSupported(ushort deviceID);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Jabra_ReturnCode Jabra_SetOnline(ushort deviceID, bool online);
        [DllImport("JabraNativeHid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Jabra_IsOnlineSupported(ushort deviceID);

        #endregion

        #region Jabra HID variables

        /// <summary>
        /// Starts with one default entry, and FillDevicesList never leaves it empty, so First() on
        /// it does not throw for lack of elements.
        /// </summary>
        public static Jabra_DeviceInfo[] JabraHIDDevicesList = new Jabra_DeviceInfo[1];
        /// <summary>
        /// Cached flags per attached device: DeviceAttached adds an entry, DeviceRemoved takes it
        /// out, and the Set methods update it.
        /// </summary>
        public static List<Jabra_DeviceState> JabraHIDDevicesStatesList = new List<Jabra_DeviceState>();
        public static bool Working = true;

        /// <summary>
        /// The native library keeps only function pointers, so these static fields hold the
        /// delegates and keep them reachable by the garbage collector for as long as callbacks may
        /// arrive.
        /// </summary>
        public static FirstScanForDevicesDoneFunc FS = FirstScanForDevicesDone;
        public static DeviceAttachedFunc DA = DeviceAttached;
        public static DeviceRemovedFunc DR = DeviceRemoved;
        public static ButtonInDataRawHidFunc BR = ButtonInDataRawHid;
        public static ButtonInDataTranslatedFunc BT = ButtonInDataTranslated;

        private CommandFactory cFactory;

        #endregion
        
        #region Jabra HID structs used in adapter

        /// <summary>
        /// Plain struct laid out in field order to match the native device record; deviceName
        /// points to a string owned by native code.
        /// </summary>
        public struct Jabra_DeviceInfo
        {
            public ushort deviceID;
            public ushort productID;
            public ushort versionNumber;
            public IntPtr deviceName;

            /// <summary>
            /// Converts the native name pointer to a managed string and returns an empty string if
            /// the conversion throws.
            /// </summary>
            public string GetDeviceName()
            {
                string returnValue = string.Empty;

                try
                {
                    returnValue = Marshal.PtrToStringAuto(deviceName);
                }
                catch
                {
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Managed-side record of what was last requested for one device; it is not read back from
        /// the hardware.
        /// </summary>
        public class Jabra_DeviceState
        {
            private bool rings;
            private bool hookOff;
            private bool online;
            private ushort deviceSerialID;
            private ushort deviceProductID;

            public bool Rings
            {
                get
                {
                    return rings;
                }
                set
                {
                    rings = value;
                }
            }

            public bool HookOff
            {
                get
                {
                    return hookOff;
                }
                set
                {
                    hookOff = value;
                }
            }

            public bool Online
            {
                get
                {
                    return online;
                }
                set
                {
                    online = value;
                }
            }

            public ushort deviceID
            {
                get
                {
                    return deviceSerialID;
                }
                set
                {
                    deviceSerialID = value;
                }
            }

            public ushort productID
            {
                get
                {
                    return deviceProductID;
                }
                set
                {
                    deviceProductID = value;
                }
            }
        }
        #endregion

        #region C# methods
        public JabraHIDController(CommandFactory cf)
        {
            this.cFactory = cf;
        }

        /// <summary>
        /// The native call's boolean result is not examined; only an exception, such as a missing
        /// DLL, produces the error message. Instance 0 is passed as the last argument.
        /// </summary>
        public void Initialize()
        {
            try
            {
                Jabra_Initialize(FS, DA, DR, BR, BT, 0);
                Console.WriteLine("Jabra HID: Initialized");
            }
            catch
            {
                Console.WriteLine("Jabra HID: Initialization error");
            }
        }

        /// <summary>
        /// Working is cleared only when the native call returns without throwing.
        /// </summary>
        public void Uninitialize()
        {
            try
            {
                Jabra_Uninitialize();
                Working = false;
                Console.WriteLine("Jabra HID: Uninitialized");
            }
            catch
            {
                Console.WriteLine("Jabra HID: Unitialization error");
            }
        }

        /// <summary>
        /// Every cached entry with this device ID gets the new flag even when the device turns out
        /// not to support a ringer; the native setter is called only when support is reported,
        /// otherwise Device_Invalid is returned.
        /// </summary>
        public Jabra_ReturnCode SetRinger(ushort deviceID, bool ringer)
        {
            try
            {
                foreach (Jabra_DeviceState state in JabraHIDDevicesStatesList )
                {
                    if ( state.deviceID == deviceID )
                    {
                        state.Rings = ringer;
                    }
                }
            }
            catch
            {
            }

            return Jabra_IsRingerSupported(deviceID) ? Jabra_SetRinger(deviceID, ringer) : Jabra_ReturnCode.Device_Invalid;
        }

        public Jabra_ReturnCode SetOnline(ushort deviceID, bool online)
        {
            try
            {
                foreach (Jabra_DeviceState state in JabraHIDDevicesStatesList)
                {
                    if (state.deviceID == deviceID)
                    {
                        state.Online = online;
                    }
                }
            }
            catch
            {
            }

            return Jabra_IsOnlineSupported(deviceID) ? Jabra_SetOnline(deviceID, online) : Jabra_ReturnCode.Device_Invalid;
        }

        /// <summary>
        /// First throws when no listed device has the product ID; the empty catch then leaves devID
        /// at 0, which is mapped to Device_Invalid. A device whose own ID is 0 gives the same
        /// result.
        /// </summary>
        public Jabra_ReturnCode SetProductRinger(ushort prodID, bool ringer)
        {
            ushort devID = 0;

            try
            {
                devID = JabraHIDDevicesList.First(d => d.productID == prodID).deviceID;
            }
            catch
            {
            }
                       
            return devID!=0 ? SetRinger(devID, ringer) : Jabra_ReturnCode.Device_Invalid;
        }

        /// <summary>
        /// Unlike SetRinger and SetOnline, no support check is made before the native off-hook
        /// call.
        /// </summary>
        public Jabra_ReturnCode SetHookOff(ushort deviceID, bool hookOff)
        {
            try
            {
                foreach (Jabra_DeviceState state in JabraHIDDevicesStatesList)
                {
                    if (state.deviceID == deviceID)
                    {
                        state.HookOff = hookOff;
                    }
                }
            }
            catch
            {
            }

            return Jabra_SetOffHook(deviceID, hookOff);
        }

        /// <summary>
        /// The value named ringer is passed as the off-hook flag; lookup and failure handling match
        /// SetProductRinger.
        /// </summary>
        public Jabra_ReturnCode SetProductHookOff(ushort prodID, bool ringer)
        {
            ushort devID = 0;

            try
            {
                devID = JabraHIDDevicesList.First(d => d.productID == prodID).deviceID;
            }
            catch
            {
            }

            return devID!=0 ? Jabra_SetOffHook(devID, ringer) : Jabra_ReturnCode.Device_Invalid;
        }

        /// <summary>
        /// Called by native code once the initial scan ends. It rebuilds the device array and makes
        /// the saved product ID name a present device: with saved 5 and products 7 and 9 attached,
        /// the setting becomes 7; with saved 9 it stays 9. With nothing attached the array holds
        /// one default entry, so the setting becomes that entry's product ID, 0.
        /// </summary>
        public static void FirstScanForDevicesDone()
        {
            Console.WriteLine("Jabra HID: Scan done");
            FillDevicesList();
            ushort jdev = Properties.GalroliaSettings.Default.JabraHIDDevice;

            if (JabraHIDDevicesList.Any())
            {
                if (jdev == 0 || JabraHIDDevicesList.Any(d => d.productID == jdev) == false)
                {
                    Properties.GalroliaSettings.Default.JabraHIDDevice = JabraHIDDevicesList.First().productID;
                }
            }
            else
            {
                Properties.GalroliaSettings.Default.JabraHIDDevice = 0;
            }

            Properties.GalroliaSettings.Default.Save();
        }

        /// <summary>
        /// Subscribers are notified before the state entry exists, so GetDeviceState called from a
        /// handler returns a fresh default state for this device.
        /// </summary>
        public static void DeviceAttached(Jabra_DeviceInfo deviceInfo)
        {
            Console.WriteLine("Jabra HID: Device Attached");
            FillDevicesList();

            if (OnDeviceAttached != null)
            {
                OnDeviceAttached(null, new DataEventArgs<Jabra_DeviceInfo>(deviceInfo));
            }

            // A new entry is added on every attach report without checking for an existing one
            // with the same device ID.
            JabraHIDDevicesStatesList.Add(new Jabra_DeviceState { deviceID = deviceInfo.deviceID, HookOff = false, Online = false, Rings = false, productID = deviceInfo.productID });

            ushort jdev = Properties.GalroliaSettings.Default.JabraHIDDevice;

            if (JabraHIDDevicesList.Any())
            {
                if (jdev == 0 || JabraHIDDevicesList.Any(d => d.productID == jdev) == false)
                {
                    Properties.GalroliaSettings.Default.JabraHIDDevice = JabraHIDDevicesList.First().productID;
                }
            }
            else
            {
                Properties.GalroliaSettings.Default.JabraHIDDevice = 0;
            }

            Properties.GalroliaSettings.Default.Save();
        }

        /// <summary>
        /// Single needs exactly one state entry with this device ID; with none or several it
        /// throws, and the settings update below does not run.
        /// </summary>
        public static void DeviceRemoved(ushort deviceID)
        {
            Console.WriteLine("Jabra HID: Device Removed");
            FillDevicesList();

            if (OnDeviceRemoved != null)
            {
                OnDeviceRemoved(null, new DataEventArgs<ushort>(deviceID));
            }

            JabraHIDDevicesStatesList.Remove(JabraHIDDevicesStatesList.Single(p => p.deviceID == deviceID));

            ushort jdev = Properties.GalroliaSettings.Default.JabraHIDDevice;

            if (JabraHIDDevicesList.Any())
            {
                if (jdev == 0 || JabraHIDDevicesList.Any(d => d.productID == jdev) == false)
                {
                    Properties.GalroliaSettings.Default.JabraHIDDevice = JabraHIDDevicesList.First().productID;
                }
            }
            else
            {
                Properties.GalroliaSettings.Default.JabraHIDDevice = 0;
            }

            Properties.GalroliaSettings.Default.Save();
        }

        /// <summary>
        /// Forwards unprocessed HID usage data to OnHIDRawData; the sender is null because the
        /// handler is static.
        /// </summary>
        public static void ButtonInDataRawHid(ushort deviceID, ushort usagePage, ushort usage, bool buttonInData)
        {
            Console.WriteLine("Jabra HID: RAW data arrived");

            if (OnHIDRawData != null)
            {
                OnHIDRawData(null, new DataEventMultiArgs<ushort, ushort, ushort, bool>(deviceID, usagePage, usage, buttonInData));
            }
        }

        public static void ButtonInDataTranslated(ushort deviceID, Jabra_HidInput translatedInData, bool buttonInData)
        {
            Console.WriteLine("Jabra HID: Translated data arrived");

            if (OnHIDData != null)
            {
                OnHIDData(null, new DataEventMultiArgs<ushort, Jabra_HidInput, bool>(deviceID, translatedInData, buttonInData));
            }
        }

        /// <summary>
        /// The loop does not stop at the first hit, so with duplicate IDs the last match wins. An
        /// unknown ID gives a new all-false state that is not added to the list, so changes to it
        /// are not kept.
        /// </summary>
        public static Jabra_DeviceState GetDeviceState(ushort deviceID)
        {
            Jabra_DeviceState state = null;

            try
            {
                foreach (Jabra_DeviceState st in JabraHIDDevicesStatesList)
                {
                    if (st.deviceID == deviceID)
                    {
                        state = st;
                    }
                }
            }
            catch
            {
            }

            if (state == null)
            {
                state = new Jabra_DeviceState();
            }

            return state;
        }
        #endregion

        #region Events
        /// <summary>
        /// Static events shared by all instances, raised from the native callback handlers.
        /// </summary>
        public static event EventHandler<DataEventMultiArgs<ushort, ushort, ushort, bool>> OnHIDRawData;
        public static event EventHandler<DataEventMultiArgs<ushort, Jabra_HidInput, bool>> OnHIDData;
        public static event EventHandler<DataEventArgs<Jabra_DeviceInfo>> OnDeviceAttached;
        public static event EventHandler<DataEventArgs<ushort>> OnDeviceRemoved;
        #endregion

        public void DoOnReadyForCooperation(object sender, DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.ILogInfo> arg)
        {
        }

        public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg)
        {
        }

        #region helpers

        /// <summary>
        /// Learns the device count with a throwaway ten-slot array, then allocates an exact-size
        /// array and asks again: 3 devices give a 3-entry array filled by the second call. With no
        /// devices it stores one default entry. The lock is taken on the array object the field
        /// refers to on entry, and any exception leaves the previous array in place.
        /// </summary>
        public static void FillDevicesList()
        {
            int devCount;
            Jabra_DeviceInfo[] tmpList = null;

            try
            {
                lock (tmpList = JabraHIDDevicesList)
                {
                    devCount = 0;

                    Jabra_GetAttachedJabraDevices(ref devCount, new Jabra_DeviceInfo[10]);

                    if (devCount > 0)
                    {
                        JabraHIDDevicesList = new Jabra_DeviceInfo[devCount];
                        Jabra_GetAttachedJabraDevices(ref devCount, JabraHIDDevicesList);
                    }
                    else
                    {
                        JabraHIDDevicesList = new Jabra_DeviceInfo[1];
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refreshes the list before the lookup so that the result reflects current hardware.
        /// </summary>
        public static ushort? GetDeviceID(ushort prodID)
        {
            ushort? devID = null;

            FillDevicesList();

            try
            {
                devID = JabraHIDDevicesList.First(d => d.productID == prodID).deviceID;
            }
            catch
            {
            }

            // When the product is not attached, the first listed device is used and its product ID
            // is saved as the new setting, so a non-null ID is returned; with no devices that is
            // the default entry's ID, 0.
            if (devID == null)
            {
                devID = JabraHIDDevicesList.First().deviceID;
                Properties.GalroliaSettings.Default.JabraHIDDevice = JabraHIDDevicesList.First().productID;
                Properties.GalroliaSettings.Default.Save();
            }

            return devID;
        }

        #endregion
    }
}
