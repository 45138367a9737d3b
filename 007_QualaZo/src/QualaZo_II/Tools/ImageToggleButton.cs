using System.Windows.Controls.Primitives;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// The toggle form of ImageButton: a ToggleButton of the current theme, as StateControl's
    /// templates button uses it.
    /// </summary>
    public class ImageToggleButton : ToggleButton
    {
    }
}
