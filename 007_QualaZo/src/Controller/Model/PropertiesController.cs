/*
 * Connects the application's stored settings to the rest of the program. The constructor writes
 * the running assembly's version into the settings and subscribes to their change and save events.
 * Each change to IpAddress, PhoneNumber, Pin, AutoPhone or TouchMode is passed on through
 * OnPropertyChanged with the name and new value. Changes to IpAddress, PhoneNumber or Pin also set
 * dirty flags. When the settings are saved with a CTI controller registered, SettingsChanged fires
 * with true if any flag is set, and the flags are then cleared. The static ReloadSettings flag
 * stops the following notifications from being counted as edits.
 */
using System;
using System.Reflection;
using System.Windows.Controls.Primitives;
using log4net;
using QualaZo.Controller.Model.PropertiesControllerCommands;
using QualaZo.Model.Communication.Protocols;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller;

namespace QualaZo.Controller.Model
{
    class PropertiesController : IPropertiesController, IPropertiesControllerElement
    {
        /// <summary>
        /// Backing delegate for SettingsChanged; it is raised only from Default_SettingsSaving.
        /// </summary>
        private EventHandler<DataEventArgs<bool>> settingsChanged;
        /// <summary>
        /// Backing delegate for OnPropertyChanged; it is raised only through RisePropertyChanged.
        /// </summary>
        private EventHandler<DataEventMultiArgs<string, object>> propertyChanged;

        /// <summary>
        /// Set by RegisterTelephoneController; while it is null, saving clears the dirty flags
        /// without raising SettingsChanged.
        /// </summary>
        private ICTIController ctiController;

        public PropertiesController()
        {
            // Start with both dirty flags false, so the first save reports only edits made after
            // construction.
            resetFlags();

            var assembly = Assembly.GetExecutingAssembly();
            var versionOfApp = assembly.GetName().Version;
            string versionOfAppStr = versionOfApp.ToString();
            // The version is written only when it differs from the stored string
            // (Major.Minor.Build.Revision). The handlers are attached below this point, so this
            // write produces no OnPropertyChanged.
            if (GalroliaSettings.Default.ApplicationVersion != versionOfApp.ToString())
            {
                GalroliaSettings.Default.ApplicationVersion = versionOfAppStr;
            }

            // From here on, the settings singleton holds references to this instance through both
            // handlers.
            GalroliaSettings.Default.PropertyChanged += Default_PropertyChanged;
            GalroliaSettings.Default.SettingsSaving += Default_SettingsSaving;
        }

        public void RegisterTelephoneController(ICTIController controller)
        {
            ctiController = controller;
        }

        /// <summary>
        /// Dirty flags that Default_SettingsSaving reads and resetFlags clears after each save.
        /// </summary>
        private bool ipAddressChanged;
        private bool logDataChanged;
        /// <summary>
        /// Static, so one ReloadSettings call affects every instance. Only an IpAddress
        /// notification sets it back to false.
        /// </summary>
        private static bool settingsReloadEnabled = false;
        private void resetFlags()
        {
            ipAddressChanged = false;
            logDataChanged = false;
        }

        /// <summary>
        /// Forwards the five known setting names and ignores all others, except for the reload
        /// check at the end.
        /// </summary>
        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IpAddress")
            {
                // During a reload, an IpAddress change is not marked dirty, and the reload flag is
                // consumed on the next line.
                if (!settingsReloadEnabled)
                {
                    ipAddressChanged = true;
                }
                settingsReloadEnabled = false;
                RisePropertyChanged(e.PropertyName, GalroliaSettings.Default.IpAddress);
            }
            else if (e.PropertyName == "PhoneNumber")
            {
                logDataChanged = true;
                RisePropertyChanged(e.PropertyName, GalroliaSettings.Default.PhoneNumber);
            }
            else if (e.PropertyName == "Pin")
            {
                RisePropertyChanged(e.PropertyName, GalroliaSettings.Default.Pin);
                logDataChanged = true;
            }
            else if (e.PropertyName == "AutoPhone")
            {
                RisePropertyChanged(e.PropertyName, GalroliaSettings.Default.AutoPhone);
            }
            else if (e.PropertyName == "TouchMode")
            {
                RisePropertyChanged(e.PropertyName, GalroliaSettings.Default.TouchMode);
            }

            // While the reload flag is still set, for example after a PhoneNumber or Pin change,
            // logDataChanged is cleared again, so that change is not reported at save.
            if (settingsReloadEnabled)
            {
                logDataChanged = false;
            }

        }

        /// <summary>
        /// Arms the reload flag that Default_PropertyChanged checks. It stays armed until the next
        /// IpAddress notification.
        /// </summary>
        public static void ReloadSettings()
        {
            settingsReloadEnabled = true;
        }

        #region IPropertiesController Members

        /// <summary>
        /// The add and remove accessors update the delegate without a lock. Each reads the current
        /// list and builds the combined or reduced list. CompareExchange stores it only if the
        /// field still holds the value that was read; otherwise the loop retries with the newer
        /// value.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> SettingsChanged
        {
            add
            {
                EventHandler<DataEventArgs<bool>> handler = null;
                EventHandler<DataEventArgs<bool>> eventHandler = settingsChanged;
                do
                {
                    handler = eventHandler;
                    EventHandler<DataEventArgs<bool>> value2 = (EventHandler<DataEventArgs<bool>>)Delegate.Combine(handler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<bool>>>(ref settingsChanged, value2, handler);
                }
                while (eventHandler != handler);
            }
            remove
            {
                EventHandler<DataEventArgs<bool>> handler = null;
                EventHandler<DataEventArgs<bool>> eventHandler = settingsChanged;
                do
                {
                    handler = eventHandler;
                    EventHandler<DataEventArgs<bool>> value2 = (EventHandler<DataEventArgs<bool>>)Delegate.Remove(handler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<bool>>>(ref settingsChanged, value2, handler);
                }
                while (eventHandler != handler);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap retry loop as SettingsChanged, applied to the
        /// propertyChanged field.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<string, object>> OnPropertyChanged
        {
            add
            {
                EventHandler<DataEventMultiArgs<string, object>> handler = null;
                EventHandler<DataEventMultiArgs<string, object>> eventHandler = propertyChanged;
                do
                {
                    handler = eventHandler;
                    EventHandler<DataEventMultiArgs<string, object>> value2 = (EventHandler<DataEventMultiArgs<string, object>>)Delegate.Combine(handler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<string, object>>>(ref propertyChanged, value2, handler);
                }
                while (eventHandler != handler);
            }
            remove
            {
                EventHandler<DataEventMultiArgs<string, object>> handler = null;
                EventHandler<DataEventMultiArgs<string, object>> eventHandler = propertyChanged;
                do
                {
                    handler = eventHandler;
                    EventHandler<DataEventMultiArgs<string, object>> value2 = (EventHandler<DataEventMultiArgs<string, object>>)Delegate.Remove(handler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<string, object>>>(ref propertyChanged, value2, handler);
                }
                while (eventHandler != handler);
            }
        }

        public string GetUserNumber()
        {
            return GalroliaSettings.Default.PhoneNumber;
        }

        public bool GetAutoPhone()
        {
            return GalroliaSettings.Default.AutoPhone;
        }

        /// <summary>
        /// Returns a constant true, whatever the settings contain.
        /// </summary>
        public bool GetVoIPEnabled()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Saving reports a change only when a controller is registered and an IP or
        /// Pin/PhoneNumber edit is pending.
        /// </summary>
        private void Default_SettingsSaving(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ctiController != null)
            {
                if (ipAddressChanged)
                {
                }
                if (logDataChanged)
                {
                }
                if (ipAddressChanged || logDataChanged)
                {

                    if (settingsChanged != null)
                    {
                        settingsChanged(this, new DataEventArgs<bool>(true));
                    }
                }
            }
            // The flags are cleared on every save, including saves without a controller, so edits
            // made before registration are never reported later.
            resetFlags();
        }

        #region IPropertiesControllerElement Members

        public void Connect()
        {
        }
        #endregion

        #region IPropertiesControllerElement Members


        /// <summary>
        /// Visitor entry point: the command receives this controller and performs its own action on
        /// it.
        /// </summary>
        public void ServePropertiesController(IPropertiesCmd cmd)
        {
            cmd.VisitPropertiesController(this);
        }

        #endregion

        /// <summary>
        /// Sends the setting name and its current value, and does nothing when nobody is
        /// subscribed.
        /// </summary>
        private void RisePropertyChanged(string propertyName, object newValue)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new DataEventMultiArgs<string, object>(propertyName, newValue));
            }
        }
    }
}
