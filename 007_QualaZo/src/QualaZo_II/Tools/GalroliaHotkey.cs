/*
 * Reads the current keyboard state through WPF's Keyboard class and turns it into hotkey settings
 * and display labels. ScanHotKey captures one combination as Ctrl, Alt and Shift flags plus a
 * single main key. GetHotKeyLabel renders such a combination as text joined by plus signs, and
 * GetKeyLabel supplies the text for the main key. Static lists hold reserved keys, excluded
 * combinations and the modifier keys that must not count as a main key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// All members are static, and the three public lists are shared, mutable state. NotMapableKeys
    /// feeds GetKeyLabel, and excluded_keys filters ScanHotKey's main key. Excluded_Hotkeys pairs
    /// keys with four constructor flags, starting with Key.None and every flag false.
    /// </summary>
    class GalroliaHotkey
    {
        /// <summary>
        /// Klawisze zastrzeżone
        /// </summary>
        public static List<Key> NotMapableKeys = new List<System.Windows.Input.Key>()
        {
            Key.Return,
            Key.Space,
            Key.Escape,   
            Key.Back,
            Key.Tab,
        };
        /// <summary>
        /// Skróty wykluczone z ustawienia
        /// </summary>
        public static List<QualaZo.Properties.AppHotKeySettings> Excluded_Hotkeys = new List<Properties.AppHotKeySettings>()
        {
            new Properties.AppHotKeySettings(Key.None,false,false,false,false),
            new Properties.AppHotKeySettings(Key.C,true,false,false,false),
            new Properties.AppHotKeySettings(Key.V,true,false,false,false),
            new Properties.AppHotKeySettings(Key.Z,true,false,false,false),
            new Properties.AppHotKeySettings(Key.A,true,false,false,false),
            new Properties.AppHotKeySettings(Key.X,true,false,false,false),
            new Properties.AppHotKeySettings(Key.P,true,false,false,false),
            new Properties.AppHotKeySettings(Key.S,true,false,false,false),            
            new Properties.AppHotKeySettings(Key.Tab,true,false,false,false),
            new Properties.AppHotKeySettings(Key.Tab,false,true,false,false),
            new Properties.AppHotKeySettings(Key.Escape,false,false,false,false),
            new Properties.AppHotKeySettings(Key.Escape,true,false,false,false),
            new Properties.AppHotKeySettings(Key.Escape,false,true,false,false),
        };
        /// <summary>
        /// Klawisze wykluczone
        /// </summary>
        public static List<Key> excluded_keys = new List<Key>()
        {
            Key.LeftAlt,
            Key.LeftCtrl,
            Key.LeftShift,
            Key.RightAlt,
            Key.RightCtrl,
            Key.RightShift,
            Key.LWin,
            Key.RWin
        };

        /// <summary>
        /// Pobiera w bieżącej chwili wciśnięte klawisze
        /// </summary>
        /// <returns></returns>
        public static List<System.Windows.Input.Key> GetPressedKeys()
        {
            List<System.Windows.Input.Key> pressed_keys = new List<Key>();
            List<Key> keyscheck = Enum.GetValues(typeof(Key)).Cast<Key>().ToList();
            try
            {
                // Collects every key currently down, modifiers included, in Key enum order; the >
                // comparison skips Key.None. Any exception from the scan is swallowed, and the
                // empty list created above is returned.
                pressed_keys = keyscheck.Where(k => k > Key.None && Keyboard.IsKeyDown(k)).ToList();
            }
            catch (Exception exc1)
            {
                ///to nic...
            }
            return pressed_keys;
        }

        /// <summary>
        /// Pobranie klawiszy
        /// </summary>
        /// <returns></returns>
        public static QualaZo.Properties.AppHotKeySettings ScanHotKey()
        {          
            /// Lista wszystkich dostępnych klawiszy
            List<Key> pressed_keys = new List<Key>();
            List<Key> keyscheck = Enum.GetValues(typeof(Key)).Cast<Key>().ToList();
            // Starts from the parameterless settings and sets only the flags found down, so
            // anything not pressed keeps the constructor's value; the Windows keys set no flag.
            QualaZo.Properties.AppHotKeySettings Temp_Hotkey_Settings = new QualaZo.Properties.AppHotKeySettings();

            #region Pobranie klawiszy modyfikatora klawisza
            /// Modyfikacja dla klawiszy
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                Temp_Hotkey_Settings.Ctrl = true;
            }
            /// Modyfikacja dla klawiszy
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                Temp_Hotkey_Settings.Alt = true;
            }
            /// Modyfikacja dla klawiszy
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                Temp_Hotkey_Settings.Shift = true;
            }
            #endregion

            #region Pobranie właściwego klawisza
            try
            {
                // The main key is the first non-modifier key down in Key enum order; for example,
                // with Ctrl, A and B held, A is chosen. If no such key is down, First throws, the
                // exception is swallowed, and KeyCode keeps its earlier value.
                Temp_Hotkey_Settings.KeyCode = keyscheck.Except(excluded_keys).Where(k => k > Key.None && Keyboard.IsKeyDown(k)).First();
            }
            catch (Exception exc1)
            {
                /// to nic...
            }
            #endregion

            return Temp_Hotkey_Settings;
        }

        /// <summary>
        /// Pobiera znaczniki klawiszy
        /// </summary>
        /// <param name="HKey"></param>
        /// <returns></returns>
        public static string GetHotKeyLabel(QualaZo.Properties.AppHotKeySettings HKey)
        {
            /// Lista wszystkich używanych, dostępnych klawiszy
            List<string> pressed_keys = new List<string>();
            #region Sprawdzenie modyfikacji
            /// Modyfikacja dla klawiszy
            if (HKey.Ctrl)
            {
                pressed_keys.Add("CTRL");
            }
            /// Modyfikacja dla klawiszy
            if (HKey.Alt)
            {
                pressed_keys.Add("ALT");
            }
            /// Modyfikacja dla klawiszy
            if (HKey.Shift)
            {
                pressed_keys.Add("SHIFT");
            }
            #endregion

            // Modifiers come out in the fixed order CTRL, ALT, SHIFT, before the main key, so
            // Ctrl+Shift+S gives "CTRL+SHIFT+" followed by GetKeyLabel(Key.S). Key.None adds
            // nothing.
            if (HKey.KeyCode != Key.None)
            {
                List<Key> keyscheck = Enum.GetValues(typeof(Key)).Cast<Key>().ToList();
                // A KeyCode that is not a defined Key value above None makes First throw, and
                // nothing here catches it.
                Key Hotkey = keyscheck.Where(k => k > Key.None && k == HKey.KeyCode).First();
                pressed_keys.Add(GetKeyLabel(Hotkey));                
            }
            // With no flags set and Key.None, the result is an empty string.
            return String.Join("+", pressed_keys);
        }

        /// <summary>
        /// Pobiera nazwę klawisza
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetKeyLabel(Key key)
        {
            string output_key = "";

            // Converts the WPF Key to a Win32 virtual-key code and maps it with mode 2; a result
            // of 0 falls back to the enum name.
            uint key_value = Win32.MapVirtualKey((uint)KeyInterop.VirtualKeyFromKey(key), 2);
            // A key also falls back to its name when it maps to the same value as any
            // NotMapableKeys entry; for example, Key.Return matches its own entry and yields
            // "Return".
            if (key_value > 0 && NotMapableKeys.Where(K => Win32.MapVirtualKey((uint)KeyInterop.VirtualKeyFromKey(K), 2) == key_value).Count() <= 0)
            {
                if (!string.IsNullOrEmpty(((Char)key_value).ToString()))
                {
                    // Otherwise the mapped value is cast to a char and shown directly.
                    output_key = ((Char)key_value).ToString();
                }
                else
                {
                    output_key = key.ToString();
                }
            }
            else
            {
                output_key = key.ToString();
            }
            return output_key;
        }
    }
}
