
/*
 * Holds a phone number and a comment, both starting as empty strings rather than null.
 */
namespace QualaZo.View.GUI.WPF.ActionTab
{
    class SubscriberTarget : ISubscriberTarget
    {
        internal SubscriberTarget()
        {
            PhoneNo = string.Empty;
            Comment = string.Empty;
        }

        public string PhoneNo { get; set; }

        public string Comment { get; set; }
    }
}
