/*
 * Declares managed views of the Windows Firewall COM interfaces the program uses: the manager, its
 * local policy, the current profile, and the profile's authorized-application collection and
 * entries. Each Guid attribute gives the interface ID that casts from Activator-created objects
 * depend on. DispId values fix each member's dispatch ID, so neither should be edited freely.
 */
namespace NetFwTypeLib {
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [Guid("644EFD52-CCF9-486C-97A2-39F352570B30")]
    [TypeLibType(4160)]
    public interface INetFwAuthorizedApplications : System.Collections.IEnumerable {
        
        [DispId(2)]
        void Add([In()][MarshalAs(UnmanagedType.Interface)] INetFwAuthorizedApplication app);
        
        /// <summary>
        /// Takes the executable path of an entry, not its display name.
        /// </summary>
        [DispId(3)]
        void Remove([In()][MarshalAs(UnmanagedType.BStr)] string imageFileName);
        
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cu" +
            "stomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" +
            "")]
        new System.Collections.IEnumerator GetEnumerator();
    }
    
    [ComImport()]
    [Guid("B5E64FFA-C2C5-444E-A301-FB5E00018050")]
    [TypeLibType(4160)]
    public interface INetFwAuthorizedApplication {
        
        [DispId(1)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In()] [param: MarshalAs(UnmanagedType.BStr)] set; }
        
        [DispId(2)]
        string ProcessImageFileName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In()] [param: MarshalAs(UnmanagedType.BStr)] set; }
        
        [DispId(3)]
        NET_FW_IP_VERSION_ IpVersion { get; [param: In()] set; }
        
        [DispId(4)]
        NET_FW_SCOPE_ Scope { get; [param: In()] set; }
        
        [DispId(6)]
        bool Enabled { get; [param: In()] set; }
    }
    
    [TypeLibType(512)]
    public enum NET_FW_IP_VERSION_ {
        
        NET_FW_IP_VERSION_V4 = 0,
        
        NET_FW_IP_VERSION_V6 = 1,
        
        NET_FW_IP_VERSION_ANY = 2,
        
        NET_FW_IP_VERSION_MAX = 3,
    }
    
    [TypeLibType(512)]
    public enum NET_FW_SCOPE_ {
        
        NET_FW_SCOPE_ALL = 0,
        
        NET_FW_SCOPE_LOCAL_SUBNET = 1,
        
        NET_FW_SCOPE_CUSTOM = 2,
        
        NET_FW_SCOPE_MAX = 3,
    }
    
    [ComImport()]
    [Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2")]
    [TypeLibType(4160)]
    public interface INetFwMgr {
        
        [DispId(1)]
        INetFwPolicy LocalPolicy { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
    
    [ComImport()]
    [Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC")]
    [TypeLibType(4160)]
    public interface INetFwPolicy {
        
        [DispId(1)]
        INetFwProfile CurrentProfile { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
    
    [ComImport()]
    [Guid("174A0DDA-E9F9-449D-993B-21AB667CA456")]
    [TypeLibType(4160)]
    public interface INetFwProfile {
        
        /// <summary>
        /// Read by CheckIfRuleExist, which reports false whenever this is false.
        /// </summary>
        [DispId(2)]
        bool FirewallEnabled { get; [param: In()] set; }
        
        [DispId(10)]
        INetFwAuthorizedApplications AuthorizedApplications { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
