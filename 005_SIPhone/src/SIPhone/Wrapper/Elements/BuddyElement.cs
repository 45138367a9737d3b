namespace SIPhone.Wrapper.Elements
{
    public class BuddyElement
    {
        public SIPBuddy BuddyObject;

        public BuddyElement(SIPBuddy buddy)
        {
            BuddyObject = buddy;
        }
    }
}
