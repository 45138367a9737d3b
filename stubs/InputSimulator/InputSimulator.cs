// Stand-in for the InputSimulator library (not served by NuGet), written from QualaZo's callers
// (ActionTabControl, PeldavexActionTabControl). Injecting keystrokes into the system input queue
// belongs to the Windows host, absent here: the keystrokes go nowhere.
namespace WindowsInput
{
    /// <summary>Windows virtual-key codes.</summary>
    public enum VirtualKeyCode
    {
        RETURN = 0x0D,
        UP = 0x26,
        LCONTROL = 0xA2,
    }

    public static class InputSimulator
    {
        public static void SimulateModifiedKeyStroke(VirtualKeyCode modifierKeyCode, VirtualKeyCode keyCode)
        {
        }

        public static void SimulateKeyDown(VirtualKeyCode keyCode)
        {
        }
    }
}
