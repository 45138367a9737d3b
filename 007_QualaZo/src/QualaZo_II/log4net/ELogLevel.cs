/*
 * Ranks log severity as integers, DEBUG lowest at 1 and FATAL highest at 5.
 */
namespace QualaZo.QualaZo_II.log4net
{
    public enum ELogLevel
    {
         DEBUG = 1,
         INFO = 2,
         WARN = 3,
         ERROR = 4,
         FATAL = 5
    }
}
