using System.Text;
using System.Xml.Linq;

namespace QualaZo.QualaZo_II.General
{
	/// <summary>
	/// Text helpers for the XML frames: indenting for the log and removing characters XML cannot
	/// hold from received text.
	/// </summary>
	public static class FormatXml
	{
		/// <summary>
		/// Returns the XML indented; text that is no XML comes back unchanged.
		/// </summary>
		public static string Do(string xml)
		{
			try
			{
				return XElement.Parse(xml, LoadOptions.None).ToString();
			}
			catch (System.Xml.XmlException)
			{
				return xml;
			}
		}

		/// <summary>
		/// Drops control characters other than tab, CR and LF; the rest, spaces included, stays.
		/// </summary>
		public static string CleanString(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				if (c >= ' ' || c == '\t' || c == '\r' || c == '\n')
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
