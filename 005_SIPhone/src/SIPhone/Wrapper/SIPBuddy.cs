namespace SIPhone.Wrapper
{
    /// <summary>
    /// One contact of a SIPAccount, created in the library for the configured URI.
    /// </summary>
    public class SIPBuddy : Buddy
    {
        public SIPBuddy(SIPAccount acc, BuddyConfig cfg)
        {
            this.create(acc, cfg);
        }
    }
}
