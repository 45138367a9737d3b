/*
 * Abstract event-argument base that carries a conference number, an extension, a comment, a state
 * and a role. Derived classes pass all five values to the constructor, and the private setters
 * keep them fixed after that.
 */
using System;

namespace QualaZo.Model.ModelApi.Communication.Conference
{
  public abstract class ConferenceEventArgs : EventArgs
  {
    private uint confNo;
    private string extNo;
    private string comment;
    private ConferenceState state;
    private ConferenceRole whoAmI;

    public uint ConfNo
    {
      get => this.confNo;
      private set => this.confNo = value;
    }

    public string ExtNo
    {
      get => this.extNo;
      private set => this.extNo = value;
    }

    public string Comment
    {
      get => this.comment;
      private set => this.comment = value;
    }

    public ConferenceState State
    {
      get => this.state;
      private set => this.state = value;
    }

    public ConferenceRole WhoAmI
    {
      get => this.whoAmI;
      private set => this.whoAmI = value;
    }

    /// <summary>
    /// The role parameter becomes WhoAmI. No value is checked here, so null strings are stored as
    /// they are.
    /// </summary>
    public ConferenceEventArgs(
      uint confNo,
      string extNo,
      string comment,
      ConferenceState state,
      ConferenceRole role)
    {
      this.ConfNo = confNo;
      this.ExtNo = extNo;
      this.Comment = comment;
      this.State = state;
      this.WhoAmI = role;
    }
  }
}
