/*
 * Gives two accessors that share the IDialogControl contract, one for plain dialogs and one for
 * progress.
 */
using QualaZo.Controller.ViewController.Dialogs;

namespace QualaZo.View.ViewApi
{
    public interface IGUIDialog
    {
       IDialogControl GetDialogControl();

       IDialogControl GetProgressDialogControl();
    }
}
