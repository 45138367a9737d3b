/*
 * Event arguments for telephone events: the base holds an extension number, and the call-waiting
 * variant adds the waiting number and a comment. Each ToString returns its values joined by single
 * spaces.
 */
using System;

namespace QualaZo.Model.ModelApi.Communication.Telephone
{
  public class TelephoneEventArgs : EventArgs
  {
    public string ExtNumber { get; private set; }

    public TelephoneEventArgs(string sExtNum)
    {
      ExtNumber = sExtNum;
    }

    public override string ToString()
    {
      return ExtNumber;
    }
  }

  class TelephoneCwEventArgs : TelephoneEventArgs
  {
    public string WaitingNumber { get; private set; }
    public string InitNumberComment { get; private set; }

    public TelephoneCwEventArgs(string sExtNumber, string sWaitingNumber, string sInitNumberComment)
      : base(sExtNumber)
    {
      WaitingNumber = sWaitingNumber;
      InitNumberComment = sInitNumberComment;
    }
    public override string ToString()
    {
      // For example "101", "202", "note" gives "101 202 note"; a null part becomes an empty
      // string, leaving a doubled space.
      return base.ToString() + " " + WaitingNumber + " " + InitNumberComment;
    }
  }
}
