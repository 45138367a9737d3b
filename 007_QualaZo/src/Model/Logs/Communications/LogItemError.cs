/*
 * Log entry kind for errors that passes its message unchanged to LogItem.
 */
using Galrolia.Localization;

namespace QualaZo.Model.Logs.Communications
{
  class LogItemError : LogItem
  {
    public LogItemError(string msg)
      : base(msg)
    {
    }
  }
}
