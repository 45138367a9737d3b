using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// CTIP2 version of the server, from the handshake answer (PStream).
    /// </summary>
    internal class VersionCTIP2 : IVersionCTIP2
    {
        public VersionCTIP2(int main, int sub)
        {
            Main = main;
            Sub = sub;
        }

        public int Main { get; private set; }
        public int Sub { get; private set; }

        /// <summary>
        /// "Main.Sub", e.g. "3.2"; the version check reads it back with double.Parse.
        /// </summary>
        public override string ToString()
        {
            return Main + "." + Sub;
        }
    }
}
