/*
 * Conference event arguments with their own type, carrying the same five values as
 * ConferenceEventArgs and adding none.
 */
namespace QualaZo.Model.ModelApi.Communication.Conference
{
  class ConferencePrivateEventArgs : ConferenceEventArgs
  {
    public ConferencePrivateEventArgs(uint confNo, string extNo, string comment, ConferenceState state, ConferenceRole role)
      : base(confNo, extNo, comment, state, role)
    { }
  } 
}
