/*
 * Parses a LogInfo_ANS answer element by element into a LogInfo object, turning text into enums, a
 * nullable id and flags. The parent node comes from the constructor, so one parser type can be
 * registered under different parents. Once the closing tag or the end of input is reached, the
 * object is published through FireParseResult. Elements with other names are passed over, but
 * their child nodes are still read by the same loop.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Log;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Log
{
    internal class PLogInfo : Parser
    {
        public PLogInfo(string sParentNode)  : base()
        {
            ParentNode = sParentNode;
            ParsesNode = "LogInfo_ANS";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool retVal = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            // Fields whose elements never appear keep the LogInfo defaults.
            LogInfo d = new LogInfo();

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "LogType")
                    {
                        // GetLogType throws a plain Exception on unknown text, so the parse stops
                        // and no result is published.
                        d.LogType = GetLogType(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == "Comment")
                    {
                        d.Comment = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "Number")
                    {
                        d.Number = xmlReader.ReadString().Trim();
                    }

                    else if (xmlReader.Name == "Language")
                    {
                        string strValue = xmlReader.ReadString().Trim();
                        try
                        {
                            // Case-insensitive; unknown text is written to the console and
                            // Language is left unset, unlike LogType and AppType, which throw.
                            d.Language = (ELogLangType)Enum.Parse(typeof(ELogLangType), strValue, true);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the ELogLangType enumeration.", strValue);
                        }
                    }
                    else if (xmlReader.Name == "Licence")
                    {
                        d.Licence = ParseLicenceType(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == "Id")
                    {
                        d.Id = GetIdInPbx(xmlReader.ReadString().Trim());
                    }

                    else if (xmlReader.Name == "PassTmp")
                    {
                        //no pwd for the time - clear all
                        d.PassTmp = true;
                    }
                    else if (xmlReader.Name == "RecAccess")
                    {
                        // Only the exact text "1" gives true, so "true" or "01" give false.
                        d.RecAccess = ((xmlReader.ReadString().Trim() == "1") ? true : false);
                    }
                    else if (xmlReader.Name == "AppType")
                    {
                        d.AppType = GetAppType(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == "VoIP")
                    {
                        // Whichever of AppType and VoIP comes later in the input decides the final
                        // AppType.
                        d.AppType = EVoIPAppType.VoIP;
                    }
                }
                else
                    if (xmlReader.NodeType == XmlNodeType.EndElement &&
                       xmlReader.Name == ParsesNode)
                    {
                        break;
                    }
            }

            // Also reached when the reader runs out without the closing tag, so a partly filled
            // object is published.
            retVal = true;
            FireParseResult(this, new DataEventArgs<object>(d));
            return retVal;
        }

        private EVoIPAppType? GetAppType(string p)
        {
            EVoIPAppType? retVal = null;
            try
            {
                // Case-sensitive here, and Enum.Parse also accepts numeric text such as "2" even
                // if no member has that value.
                retVal = (EVoIPAppType)Enum.Parse(typeof(EVoIPAppType), p);
            }
            catch
            {
                string errStr = string.Format("VoIPAppType enum parse error ({0})!!!", p);
                throw new Exception(errStr);
            }
            return retVal;
        }

        /// <summary>
        /// Exact, case-sensitive matching; any other text yields null without an error.
        /// </summary>
        private ELogLicenceType? ParseLicenceType(string p)
        {
            ELogLicenceType? retVal = null;
            switch (p)
            {
                case "CTI.Demo":
                    retVal = ELogLicenceType.CTI_Demo;
                    break;
                case "CTI.Manager":
                    retVal = ELogLicenceType.CTI_Manager;
                    break;
                case "CTI.User":
                    retVal = ELogLicenceType.CTI_User;
                    break;
                case "MAX.Trial":
                    retVal = ELogLicenceType.MAX_Trial;
                    break;
            }
            return retVal;
        }

        private LogType? GetLogType(string p)
        {
            LogType? retVal = null;
            try
            {
                retVal = (LogType)Enum.Parse(typeof(LogType), p);
            }
            catch
            {
                string errStr = string.Format("LogType enum parse error ({0})!!!", p);
                throw new Exception(errStr);
            }
            return retVal;
        }

        /// <summary>
        /// For example "42" gives 42, while empty or non-numeric text throws a new Exception that
        /// replaces the original one.
        /// </summary>
        private int? GetIdInPbx(string p)
        {
            int? retVal = null;
            try
            {
                retVal = int.Parse(p);
            }
            catch
            {
                string errStr = string.Format("IdInPbx enum parse error ({0})!!!", p);
                throw new Exception(errStr);
            }
            return retVal;
        }
    }
}
