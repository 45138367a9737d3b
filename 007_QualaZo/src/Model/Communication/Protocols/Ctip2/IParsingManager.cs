/*
 * Contract for a component that keeps a set of parsers, added and removed at runtime, and a
 * settable validation parser. It also reports the XML encoding and the XML version, each with a
 * change event.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface IParsingManager {

        void AddParser(IParser parser);
        void RemoveParser(IParser parser);

        IValidationParser ValidationParser { get; set; }

        String Encoding { get; }
        event EventHandler<DataEventArgs<String>> EncodingChanged;

        string XmlVersion { get; }
        event EventHandler<DataEventArgs<String>> XmlVersionChanged;

    }
}
