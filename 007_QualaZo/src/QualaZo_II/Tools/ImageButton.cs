using System.Windows.Controls;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// The button the views name tools:ImageButton. It keeps the Button look of the current theme;
    /// the code behind touches only what every Button has (Click, Visibility, IsEnabled, Focus).
    /// </summary>
    public class ImageButton : Button
    {
    }
}
