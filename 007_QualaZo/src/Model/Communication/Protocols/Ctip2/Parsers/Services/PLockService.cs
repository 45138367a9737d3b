/*
 * Parses a Lock record inside a parent node chosen by the caller into a LockParam, wraps it in a
 * ServiceLock and sends it out through FireParseResult. The return value does not mean success: it
 * is true only when an Id child element appeared, which sets the oldVersion flag.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.TermInnerParam;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Services
{
    internal class PLockService : Parser
    {
        public PLockService(string sParentNode)
        {
            ParentNode = sParentNode;

            ParsesNode = "Lock";
        }
        
        /// <summary>
        /// Parsuje rekord LOCK 
        /// </summary>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool oldVersion = false;

            LockParam lockParams = null;

            // Nothing is read or fired unless the reader already sits on the Lock element;
            // otherwise the method returns false.
            if (xmlReader.Name == ParsesNode)
            {
                lockParams = new LockParam();

                while (xmlReader.Read())    // czyta wszystkie atrybuty rekordu
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {

                        // The text is read before switching on the name, so the content of every
                        // child element is consumed, including unknown ones and Id, whose value is
                        // discarded.
                        string value = xmlReader.ReadString().Trim();

                        switch (xmlReader.Name)
                        {
                            case "OnOff":
                                // Enum.Parse is case-sensitive here and throws on any value that
                                // is not an EOnOff name; nothing catches it in this method, so no
                                // result is fired.
                                lockParams.OnOff = (EOnOff)System.Enum.Parse(typeof(EOnOff), value);
                                break;
                            case "Id":
                                oldVersion = true;
                                break;
                            case "Pass":
                                lockParams.Pass = value;
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                    {
                        break;  // Ustawia sie na poczatku nowego Recordu
                    }
                }

                if (lockParams != null)
                {
                    ServiceLock servLock = new ServiceLock { Lock = lockParams, };
                    if (servLock != null)
                    {
                        FireParseResult(this, new DataEventArgs<object>(servLock));
                    }
                }
            }
            return oldVersion;
        }
        
    }
}
