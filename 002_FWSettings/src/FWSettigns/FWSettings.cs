/*
 * Reads the command-line arguments into a mode, a program name and a program path. It then
 * installs or removes a firewall entry and registry entries for that program, or only adds or
 * removes its callto and tel handlers.
 */
using System;
using System.Linq;

namespace FWSettigns
{
	class FWSettings
	{
		static void Main(string[] args)
		{
			string mode = null;
			string name = null;
			string path = null;
			
			foreach (string cmd in args) {
				// Matching ignores case and works by substring, so an argument is tested for
				// uninstall before it can count as install. A later argument overrides an earlier
				// one.
				if (cmd.ToLower().Contains("install") && !cmd.ToLower().Contains("uninstall"))
					mode = "install";
				else if (cmd.ToLower().Contains("uninstall"))
					mode = "uninstall";
				else if (cmd.ToLower().Contains("addcalltohandlers"))
					mode = "addcalltohandlers";
				else if (cmd.ToLower().Contains("delcalltohandlers"))
					mode = "delcalltohandlers";
				else if (cmd.ToLower().Contains("name=")) {
					// Only the text between the first and second '=' is kept, so name=a=b yields
					// a.
					name = cmd.Split('=')[1];
				}
				else if (cmd.ToLower().Contains("path=")) {
					path = cmd.Split('=')[1];
				}
			}
			
			// If any of the three values is missing, the program exits silently without doing
			// anything.
			if (!string.IsNullOrEmpty(mode) && !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(path)) {
				// global:: is needed because inside namespace FWSettigns the name FWSettings
				// resolves to this class, not to the namespace holding these types.
				global::FWSettings.GalroliaFirewallSettings fw = new global::FWSettings.GalroliaFirewallSettings(name, path);
				global::FWSettings.RegSettings reg = new global::FWSettings.RegSettings(name, path);
				
				switch (mode) {
					case "install":
						if (!fw.CheckIfRuleExist())
							fw.AddGalroliaPhoneCTIRule();
						reg.AddGalroliaRegEntrys();
						break;
					case "uninstall":
						if (fw.CheckIfRuleExist())
							fw.RemoveGalroliaPhoneCTIRule();
						reg.RemoveGalroliaRegEntrys();
						break;
					case "addcalltohandlers":
						reg.AddGalroliaCalltoHandlers();
						break;
					case "delcalltohandlers":
						reg.RemoveGalroliaCalltoHandlers();
						break;
				}
			}
		}
	}
}
