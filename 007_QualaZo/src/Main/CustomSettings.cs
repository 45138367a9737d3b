using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Main
{
    /// <summary>
    /// Window position, size and start options for the CTI window. Position and size are plain
    /// doubles with no range checks.
    /// </summary>
    public class CustomSettings
    {
        /// <summary>Width of CTI</summary>
        public double Width { get; set; }

        /// <summary>Height of CTI</summary>
        public double Height { get; set; }

        /// <summary>Left location of CTI</summary>
        public double Left { get; set; }

        /// <summary>Top location of CTI</summary>
        public double Top { get; set; }

        /// <summary>Indicates the resize mode of CTI</summary>
        public bool ResizeModeOn { get; set; }

        /// <summary>Indicates the autostart mode of CTI</summary>
        public bool EnableAutostart { get; set; }
    }
}
