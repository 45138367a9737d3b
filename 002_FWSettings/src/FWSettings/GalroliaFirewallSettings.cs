/*
 * Adds, finds and removes a Windows Firewall authorized-application entry for one program, given
 * by name and executable path, through the COM interfaces in NetFwTypeLib. SetProfile stores the
 * current profile in fwProfile, and the add and remove methods read it from there.
 * CheckIfRuleExist builds its own manager from a ProgID. The add, remove, check and profile
 * methods catch and discard every exception, so a failed call leaves no trace and the check
 * returns false.
 */
using NetFwTypeLib;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FWSettings
{
	internal class GalroliaFirewallSettings
	{
		/// <summary>
		/// Stays null until SetProfile succeeds. If it stays null, the next member access throws
		/// and the caller's catch absorbs it.
		/// </summary>
		private INetFwProfile fwProfile = null;
		private string appName = null;
		private string appPath = null;
		
		public GalroliaFirewallSettings (string app_name, string app_path) {
			appName = app_name;
			appPath = app_path;
		}
		
		protected internal void AddGalroliaPhoneCTIRule() {
			INetFwAuthorizedApplications authApps = null;
			INetFwAuthorizedApplication authApp = null;
			
			try {
				SetProfile();
				authApps = fwProfile.AuthorizedApplications;
				// GetInstance maps the key INetAuthApp to a new authorized-application object. The
				// as-cast yields null if the object lacks that interface.
				authApp = GetInstance("INetAuthApp") as INetFwAuthorizedApplication;

				authApp.Name = appName;
				authApp.ProcessImageFileName = appPath;
				authApp.Scope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
				authApp.IpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;
				authApp.Enabled = true;
				
				authApps.Add(authApp);
			}
			catch (Exception ) { }
			finally {
				if (authApps != null)
					authApps = null;
				if (authApp != null)
					authApp = null;
			}
		}
		
		protected internal void RemoveGalroliaPhoneCTIRule() {
			INetFwAuthorizedApplications authApps = null;
			
			try {
				// Skipped whenever CheckIfRuleExist returns false, which includes the case where
				// the firewall is off.
				if (CheckIfRuleExist()) {
					SetProfile();
					authApps = fwProfile.AuthorizedApplications;
					// Removal is keyed by the executable path stored as ProcessImageFileName,
					// while CheckIfRuleExist matches on the display name.
					authApps.Remove(appPath);
				}
			}
			catch (Exception ) { }
			finally {
				if (authApps != null)
					authApps = null;
			}
		}
		
		protected internal bool CheckIfRuleExist() {
			bool ret = false;
			Type tNetFwMgr = null;
			INetFwMgr netFwMgr = null;
            INetFwAuthorizedApplications authApps = null;
            INetFwAuthorizedApplication authApp = null;
			
			try {
				tNetFwMgr = GetTypeFromProgID("HNetCfg.FwMgr");
				netFwMgr = Activator.CreateInstance(tNetFwMgr) as INetFwMgr;

				// With the firewall disabled on the current profile, the result stays false even
				// if the entry exists. Main's install branch then calls the add method, and its
				// uninstall branch skips removal.
				if (netFwMgr.LocalPolicy.CurrentProfile.FirewallEnabled) {
					authApps = netFwMgr.LocalPolicy.CurrentProfile.AuthorizedApplications;

					foreach (INetFwAuthorizedApplication app in authApps) {
					    // Compared against appName, which AddGalroliaPhoneCTIRule also writes as
					    // the display name.
					    if (app.Name == appName) {
						    ret = true;
							break;
					    }
				    }
				}
			}
			catch (Exception e) {
			}
			finally {
				if (tNetFwMgr != null)
					tNetFwMgr = null;
				if (netFwMgr != null)
					netFwMgr = null;
				if (authApps != null)
					authApps = null;
				if (authApp != null)
					authApp = null;
			}

			return ret;
		}

		protected internal void SetProfile() {
			INetFwMgr fwMgr = null;
			INetFwPolicy fwPolicy = null;

			try {
				fwMgr = GetInstance("INetFwMgr") as INetFwMgr;
				fwPolicy = fwMgr.LocalPolicy;
				fwProfile = fwPolicy.CurrentProfile;
			}
			catch (Exception ) { }
			finally {
				if (fwMgr != null)
					fwMgr = null;
				if (fwPolicy != null)
					fwPolicy = null;
			}
		}

		/// <summary>
		/// Windows' COM serves the firewall classes. Mono has no COM: there the stand-in NetFwHost.dll
		/// beside this program (stubs/NetFwHost) serves the same ProgID and CLSIDs.
		/// </summary>
		private static bool HasCom => Type.GetType("Mono.Runtime") == null;

		/// <summary>
		/// Under Mono this scans the NetFwHost assembly for the first type whose ProgIdAttribute
		/// equals progId. If none matches, First throws, and the callers' catch blocks absorb it.
		/// </summary>
		private static Type GetTypeFromProgID(string progId) => HasCom ? Type.GetTypeFromProgID(progId)
			: Assembly.Load("NetFwHost").GetTypes().First(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Any(a => ((ProgIdAttribute)a).Value == progId));

		/// <summary>
		/// Same lookup, but comparing each type's GUID with the CLSID.
		/// </summary>
		private static Type GetTypeFromCLSID(Guid clsid) => HasCom ? Type.GetTypeFromCLSID(clsid)
			: Assembly.Load("NetFwHost").GetTypes().First(t => t.GUID == clsid);

		/// <summary>
		/// Returns a new COM object for one of three fixed keys; for example, INetFwMgr yields a
		/// firewall manager. Any other key returns null, and the caller's cast and member access
		/// then fail inside its try.
		/// </summary>
		protected internal object GetInstance(string typeName) {
			Type type = null;

			switch (typeName) {
				case "INetFwMgr":
					type = GetTypeFromCLSID(new Guid("{304CE942-6E39-40D8-943A-B913C40C9CD4}"));
					return Activator.CreateInstance(type);
				case "INetAuthApp":
					type = GetTypeFromCLSID(new Guid("{EC9846B3-2762-4A6B-A214-6ACB603462D2}"));
					return Activator.CreateInstance(type);
				case "INetOpenPort":
					type = GetTypeFromCLSID(new Guid("{0CA545C6-37AD-4A6C-BF92-9F7610067EF5}"));
					return Activator.CreateInstance(type);
			}

			return null;
		}
	}
}
