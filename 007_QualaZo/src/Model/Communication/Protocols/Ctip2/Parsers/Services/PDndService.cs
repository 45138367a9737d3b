/*
 * Reads a Dnd element into a DndParam, wraps it in a ServiceDnd and fires it through
 * FireParseResult.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Services
{
    internal class PDndService : Parser
    {
        public PDndService(string sParentNode)
        {
            this.ParentNode = sParentNode;
            this.ParsesNode = "Dnd";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool isFind = false;
            DndParam dnd = null;
            // Nothing is read unless the reader already sits on a Dnd element; otherwise the
            // method returns false without moving the reader.
            if (xmlReader.Name == ParsesNode)
            {
                dnd = new DndParam();
                while (xmlReader.Read())
                {

                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // The switch reads Name from where ReadString left the reader. For a
                        // text-only child that is its end tag, which has the same name.
                        string Val = xmlReader.ReadString().Trim();
                        switch (xmlReader.Name)
                        {
                            case "OnOff":
                                // Text that EOnOff does not define makes Enum.Parse throw
                                // ArgumentException, and the exception leaves Parse.
                                dnd.OnOff = (EOnOff)Enum.Parse(typeof(EOnOff), Val);
                                break;
                            // The Id value is discarded; only its presence makes Parse return
                            // true.
                            case "Id":
                                isFind = true;
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                    {
                        break;
                    }
                }
                // The ServiceDnd is fired for any Dnd element that was read, even one without an
                // Id, for which Parse still returns false.
                if (dnd != null)
                {
                    ServiceDnd sDnd = new ServiceDnd() { Dnd = dnd };
                    if (sDnd != null)
                        FireParseResult(this, new DataEventArgs<object>(sDnd));
                }
            }
            return isFind;
        }
    }
}
