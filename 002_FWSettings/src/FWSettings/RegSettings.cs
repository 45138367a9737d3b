/*
 * Writes and removes the registry entries that register the program as a URL handler for the
 * callto, tel and slicanim schemes. These are a Capabilities subtree under HKLM\SOFTWARE\appName,
 * a RegisteredApplications value pointing to it, and HKCR ProgIDs whose open command starts
 * appPath with a scheme flag and the URL. AddGalroliaRegEntrys and AddGalroliaCalltoHandlers call
 * each other: the full add ends by adding the handlers, and the handler add falls back to the full
 * add when the RegisteredApplications value is missing. Every key is opened or created writable
 * under HKLM or HKCR.
 */
using System;
using Microsoft.Win32;

namespace FWSettings
{
	internal class RegSettings
	{
		private string appName = null;
		string appPath = null;
		
		public RegSettings (string app_name, string app_path) {
			appName = app_name;
			appPath = app_path;
		}
		
		protected internal void AddGalroliaRegEntrys() {
			try {
				// OpenSubKey with true opens the key for writing. CreateSubKey opens the key if it
				// already exists, so rerunning install overwrites values instead of adding new
				// keys.
				RegistryKey software = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
				RegistryKey app = software.CreateSubKey(appName);
				
				// An empty value name sets the key's default value.
				app.SetValue("", appName);
				
				RegistryKey registered = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RegisteredApplications", true);
				// The path is relative to HKLM and points at the Capabilities key created just
				// below.
				registered.SetValue(appName, @"Software\" + appName + @"\Capabilities");
				registered.Close();
				
				RegistryKey capabilities = app.CreateSubKey("Capabilities");
				capabilities.SetValue("ApplicationDescription", appName);
				RegistryKey startmenu = capabilities.CreateSubKey(@"StartMenu");
				startmenu.SetValue(appName, appName);
				startmenu.Close();
				RegistryKey urlassoc = capabilities.CreateSubKey(@"UrlAssociations");
				// callto and tel are also written again by AddGalroliaCalltoHandlers, with
				// identical data.
				urlassoc.SetValue("callto", @"PhoneCTI.callto");
				urlassoc.SetValue("tel", @"PhoneCTI.tel");
				urlassoc.SetValue("slicanim", @"PhoneCTI.slicanim");
				urlassoc.Close();

				capabilities.Close();
				app.Close();
				software.Close();
				
				// Only slicanim gets its ProgID here; callto and tel ProgIDs are written by
				// AddGalroliaCalltoHandlers, which needs the RegisteredApplications value set above
				// to exist.
				RegistryKey slicanim = Registry.ClassesRoot.CreateSubKey(@"PhoneCTI.slicanim");
				slicanim.SetValue("", appName + @" slicanim handler");
				RegistryKey slicanim_shell = slicanim.CreateSubKey(@"shell\open\command");
				// With appPath C:\App\p.exe the command becomes "C:\App\p.exe" "--slicanim" "%1",
				// and the shell replaces %1 with the opened URL.
				slicanim_shell.SetValue("", "\"" + appPath + "\" \"--slicanim\" \"%1\"");
				slicanim_shell.Close();
				slicanim.Close();
				
				// The RegisteredApplications value was set above, so this call takes its else
				// branch and does not come back here.
				AddGalroliaCalltoHandlers();
			}
			catch (Exception e) {
				// Failures are printed, and the remaining steps are skipped, leaving whatever was
				// already written.
				Console.WriteLine(e.ToString());
			}
		}
		
		/// <summary>
		/// Order matters: the handlers are removed while SOFTWARE\appName still exists, since
		/// RemoveGalroliaCalltoHandlers opens it before its subtree is deleted.
		/// </summary>
		protected internal void RemoveGalroliaRegEntrys() {
			try {
				RegistryKey registered = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RegisteredApplications", true);
				// DeleteValue throws if the value is absent, and the catch then skips every later
				// removal step.
				registered.DeleteValue(appName);
				registered.Close();
				
				RemoveGalroliaCalltoHandlers();
				
				RegistryKey software = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
				software.DeleteSubKeyTree(appName);
				// The callto and tel ProgIDs were already deleted by RemoveGalroliaCalltoHandlers,
				// so only the slicanim tree is left.
				Registry.ClassesRoot.DeleteSubKeyTree(@"PhoneCTI.slicanim");
			}
			catch (Exception e) {
				Console.WriteLine(e.ToString());
			}
		}
		
		protected internal void AddGalroliaCalltoHandlers() {
			RegistryKey registered = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RegisteredApplications", true);
			// A missing value means the full entries were never written, so the full add runs
			// instead; it writes these handlers itself at its end.
			if (registered.GetValue(appName) == null) {
				AddGalroliaRegEntrys();
			}
			else {
				try {
					RegistryKey software = Registry.LocalMachine.OpenSubKey(@"SOFTWARE", true);
					RegistryKey app = software.OpenSubKey(appName, true);
					RegistryKey capabilities = app.OpenSubKey("Capabilities", true);
					// CreateSubKey reopens UrlAssociations if it is present, or recreates it if
					// not.
					RegistryKey urlassoc = capabilities.CreateSubKey(@"UrlAssociations");
					urlassoc.SetValue("callto", @"PhoneCTI.callto");
					urlassoc.SetValue("tel", @"PhoneCTI.tel");
					urlassoc.Close();
					capabilities.Close();
					app.Close();
					software.Close();
					
					RegistryKey callto = Registry.ClassesRoot.CreateSubKey(@"PhoneCTI.callto");
					callto.SetValue("", appName + @" callto handler");
					RegistryKey callto_shell = callto.CreateSubKey(@"shell\open\command");
					callto_shell.SetValue("", "\"" + appPath + "\" \"--callto\" \"%1\"");
					callto_shell.Close();
					callto.Close();
					
					RegistryKey tel = Registry.ClassesRoot.CreateSubKey(@"PhoneCTI.tel");
					tel.SetValue("", appName + @" tel handler");
					RegistryKey tel_shell = tel.CreateSubKey(@"shell\open\command");
					tel_shell.SetValue("", "\"" + appPath + "\" \"--tel\" \"%1\"");
					tel_shell.Close();
					tel.Close();
				}
				catch (Exception e) {
				}
			}
			// Closed on both branches. Failures in the else branch are discarded without output,
			// unlike the full add, which prints them.
			registered.Close();
		}
		
		protected internal void RemoveGalroliaCalltoHandlers() {
			try {
				RegistryKey software = Registry.LocalMachine.OpenSubKey(@"SOFTWARE", true);
				RegistryKey app = software.OpenSubKey(appName, true);
				RegistryKey capabilities = app.OpenSubKey("Capabilities", true);
				RegistryKey urlassoc = capabilities.CreateSubKey(@"UrlAssociations");
				// DeleteValue throws when a value is missing, and the catch then skips deleting
				// both ProgID trees.
				urlassoc.DeleteValue("callto");
				urlassoc.DeleteValue("tel");
				urlassoc.Close();
				capabilities.Close();
				app.Close();
				software.Close();
				
				Registry.ClassesRoot.DeleteSubKeyTree(@"PhoneCTI.callto");
				Registry.ClassesRoot.DeleteSubKeyTree(@"PhoneCTI.tel");
			}
			catch (Exception e) {
			}
		}
	}
}
