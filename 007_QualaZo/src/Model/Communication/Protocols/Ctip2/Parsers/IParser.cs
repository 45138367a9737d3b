/*
 * Each parser names the node it parses and that node's parent, and Read consumes input from an
 * XmlTextReader and returns a bool. Results, encoding and version changes, and requests to hand a
 * tag to another parser are raised as events. IValidationParser adds the main tag and a validity
 * flag.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers {
    interface IParser {

        string ParsesNode { get; }
        string ParentNode { get; }
        bool Read(XmlTextReader xmlReader);

        string Encoding { get; }
        event EventHandler<DataEventArgs<String>> EncodingChanged;

        string XmlVersion { get; }
        event EventHandler<DataEventArgs<string>> XmlVersionChanged;
        
        event EventHandler<DataEventArgs<object>> ParsingResult;

        event EventHandler<DataEventMultiArgs<string, string>> UseOtherParserForTag;

    }

    interface IValidationParser : IParser {
        String GetMainTag();
        bool IsValidXML { get; }
    }
}
