/*
 * Abstract base; each subclass supplies its IWPFControl through GetUserControl.
 */
using QualaZo.Model;
using QualaZo.View.ViewApi;

namespace QualaZo.Controller.ViewController
{
    abstract class WpfGuiController
    {
        internal abstract IWPFControl GetUserControl();

    }
}
