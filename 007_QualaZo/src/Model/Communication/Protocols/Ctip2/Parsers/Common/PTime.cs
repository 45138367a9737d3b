/*
 * Parses an element's text as hours:minutes:seconds into a TimeSpan and publishes it through
 * FireParseResult. It returns true only when a value was published.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common
{
	using System;
	using System.Xml;
	using System.Linq;
	using QualaZo.QualaZo_II.Tools;
	using System.Diagnostics;

	class PTime : Parser
	{
		protected override bool Parse(XmlTextReader xmlReader)
		{
			bool Result = false;
			if (xmlReader != null)
			{
				string SData = xmlReader.ReadString().Trim();
				if (!String.IsNullOrEmpty(SData))
				{
					string[] SValues = SData.Split(':');
                    // Exactly three colon-separated parts are needed: "12:05:30" gives 12h 5m 30s,
                    // while "12:05" returns false without tracing.
                    if (SValues.Count() == 3)
                    {
                        // Convert.ToInt16 throws on non-numeric text or values beyond Int16; the
                        // catch calls Trace.Fail and leaves Result false.
                        try
                        {
                            int Hours = Convert.ToInt16(SValues[0]);
                            int Min = Convert.ToInt16(SValues[1]);
                            int Sec = Convert.ToInt16(SValues[2]);

                            // Minutes or seconds above 59 carry over inside TimeSpan, so "0:75:0"
                            // becomes 1h 15m.
                            TimeSpan Value = new TimeSpan(Hours, Min, Sec);

                            FireParseResult(this, new DataEventArgs<object>(Value));
                            Result = true;
                        }
                        catch
                        {
                            Trace.Fail("Invalid time format");
                        }
                    }
				}
			}
			return Result;
		}
	}
}
