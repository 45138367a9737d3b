/*
 * Window contract that hosts a book control given through SetBookUC.
 */
namespace QualaZo.View.ViewApi.PhoneCTI.ActionTab
{
    internal interface IBookWindow : IWPFControl, IUIControl
    {
        void SetMainVisibility(bool isVisible);
        void SetVisibility(bool isVisible);
        void SetBookUC(IBookControlPhone bookControl);
    }
}
