namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Main window in the Peldavex style. PhoneCTIWindow already lays itself out by the
    /// IsPeldavexStyle setting (the state control's place), and the Peldavex action tab comes from
    /// the GUI factory, so the window itself adds nothing.
    /// </summary>
    public class PeldavexCTIWindow : PhoneCTIWindow
    {
    }
}
