// Stand-in for the Windows Firewall COM objects (HNetCfg.FwMgr and the authorized-application class),
// an OS host that is absent here. It implements FWSettings' NetFwTypeLib interfaces under the same
// CLSIDs and keeps the authorized applications in a file, one per line, so that separate runs see
// each other: "firewall" in MONO_REGISTRY_PATH (the scratch folder of Mono's file registry).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NetFwTypeLib;

namespace NetFwHost
{
    [Guid("304CE942-6E39-40D8-943A-B913C40C9CD4"), ProgId("HNetCfg.FwMgr")]
    public class FwMgr : INetFwMgr, INetFwPolicy
    {
        public INetFwPolicy LocalPolicy => this;
        public INetFwProfile CurrentProfile => new FwProfile();
    }

    public class FwProfile : INetFwProfile
    {
        public bool FirewallEnabled { get; set; } = true;
        public INetFwAuthorizedApplications AuthorizedApplications => new FwAuthorizedApplications();
    }

    [Guid("EC9846B3-2762-4A6B-A214-6ACB603462D2")]
    public class FwAuthorizedApplication : INetFwAuthorizedApplication
    {
        public string Name { get; set; }
        public string ProcessImageFileName { get; set; }
        public NET_FW_IP_VERSION_ IpVersion { get; set; }
        public NET_FW_SCOPE_ Scope { get; set; }
        public bool Enabled { get; set; }
    }

    public class FwAuthorizedApplications : INetFwAuthorizedApplications
    {
        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")
            ?? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "firewall");

        static List<INetFwAuthorizedApplication> Read() =>
            (File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
            .Select(line => line.Split('\t'))
            .Select(f => (INetFwAuthorizedApplication)new FwAuthorizedApplication {
                Name = f[0], ProcessImageFileName = f[1],
                IpVersion = (NET_FW_IP_VERSION_)int.Parse(f[2]), Scope = (NET_FW_SCOPE_)int.Parse(f[3]), Enabled = bool.Parse(f[4]) })
            .ToList();

        static void Write(IEnumerable<INetFwAuthorizedApplication> apps)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, apps.Select(a => string.Join("\t", a.Name, a.ProcessImageFileName, (int)a.IpVersion, (int)a.Scope, a.Enabled)));
        }

        // Entries are keyed by the image file name, as in the real firewall: adding one replaces it.
        public void Add(INetFwAuthorizedApplication app) =>
            Write(Read().Where(a => !string.Equals(a.ProcessImageFileName, app.ProcessImageFileName, StringComparison.OrdinalIgnoreCase)).Concat(new[] { app }));

        public void Remove(string imageFileName) =>
            Write(Read().Where(a => !string.Equals(a.ProcessImageFileName, imageFileName, StringComparison.OrdinalIgnoreCase)));

        public IEnumerator GetEnumerator() => Read().GetEnumerator();
    }
}
