/*
 * Gives read-only access to a subscriber's phone number and comment.
 */
namespace QualaZo.View.GUI.WPF.ActionTab
{
    public interface ISubscriberTarget
    {
        string PhoneNo { get; }
        string Comment { get; }

    }
}
