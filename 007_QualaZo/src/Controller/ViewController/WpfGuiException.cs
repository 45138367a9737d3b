using System;

namespace QualaZo.Controller.ViewController
{
    /// <summary>
    /// Failure of a WPF view while a controller fills it.
    /// </summary>
    class WpfGuiException : Exception
    {
        public WpfGuiException(string message) : base(message)
        {
        }
    }
}
