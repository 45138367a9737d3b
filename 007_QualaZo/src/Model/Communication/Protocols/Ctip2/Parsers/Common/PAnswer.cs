/*
 * Parses an Answer element from an XML reader into a command result and reports that result
 * through FireParseResult. Parse reads the CId and Error child elements up to the closing Answer
 * tag. When a CId is present, it builds CmdNegativeResult if an Error was also present and
 * CmdPositiveResult otherwise. Parse_ handles a form where the Answer text is either OK or an
 * error code, and it produces results without a command id.
 */
using System;
using System.Xml;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common {
    class PAnswer : Parser {

        //==========================================================================
        // constructors
        //==========================================================================
        public PAnswer(string sParentNode) {
            ParentNode = sParentNode;
            // Both Parse methods act only when the reader is positioned on a node with this name.
            ParsesNode = "Answer";
        }
        
        //==========================================================================
        // methods 
        //==========================================================================

        //==========================================================================
        // PAnswer.Parse
        //==========================================================================
        protected override bool Parse(System.Xml.XmlTextReader xmlReader) {
            bool retVal = false;

            if(xmlReader.Name == ParsesNode) {
                ushort? cid = null;
                NACode? error = null;
                // The loop stops at the matching closing Answer tag, or at the end of the input if
                // that tag never arrives.
                while(xmlReader.Read()) {
                    if(xmlReader.NodeType == XmlNodeType.Element) {
                        // ReadString leaves the reader on the markup that ends the text, which for
                        // a text-only element is its own end tag. Because that end tag has the
                        // same name, the switch below still sees CId or Error.
                        string s = xmlReader.ReadString().Trim();
                        switch(xmlReader.Name) {
                           case "CId":
                                // Convert.ToUInt16 throws for non-numeric text or for values above
                                // 65535, and that exception propagates out of Parse.
                                cid = Convert.ToUInt16(s);
                                break;
                            case "Error":
                                error = NA.StringToNA(s);
                                break;
                            default:
                                break;
                        }
                    } else if(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode) {
                        break;
                    }
                }

                // An Answer without a CId raises nothing. For example,
                // "<Answer><CId>7</CId></Answer>" yields CmdPositiveResult(7), and adding an Error
                // element yields CmdNegativeResult(7, code).
                if(cid.HasValue) {
                    ICmdResult res = null;
                    if(error.HasValue) { // action failed
                        res = new CmdNegativeResult(cid.Value, error.Value);
                    } else { // action succeded
                        res = new CmdPositiveResult(cid.Value);
                    }
                    if(res != null) {
                        FireParseResult(this, new DataEventArgs<object>(res));
                    }
                 }
            }
            return retVal;
        }

       //==========================================================================
       // PAnswer.Parse_
       //==========================================================================
       protected bool Parse_(XmlTextReader xmlReader)
       {
           bool retVal = false;
           string s = null;
           if (xmlReader.Name == ParsesNode)
           {
               s = xmlReader.ReadString().Trim();
               retVal = true;
           }
           if (s != null)
           {
               ICmdResult res = null;
               // Only the exact text OK counts as success. Any other text, including "ok" in lower
               // case, is passed to NA.StringToNA and becomes a negative result.
               if (s.Equals("OK"))
               { // action succeded
                   res = new CmdPositiveResult();
               }
               else
               { // action failed
                   res = new CmdNegativeResult(NA.StringToNA(s));
               }
               if (res != null)
               {
                   FireParseResult(this, new DataEventArgs<object>(res));
               }
           }
           return retVal;
       }
    }
}
