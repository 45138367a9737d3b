/*
 * Reads a Status_EV event from an XmlTextReader into a Conference and raises it through
 * FireParseResult. Member elements are handed to a PConfPartStatus parser whose ParsingResult
 * handler appends each part to the conference being built. The conference is held in a field so
 * that handler can reach it during the same Parse call.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Conf {

    #region Using Directives
    using QualaZo_II.Tools;
    using System;
    using System.Xml;
    using Parameters = Ctip2.Params;
    #endregion //Using Directives

    internal class PConfStatus : Parser {

        #region Private Members

        /// <summary>
        /// Created once in the constructor and reused for every Status_EV read by this instance.
        /// </summary>
        private PConfPartStatus partParser = null;
        /// <summary>
        /// Holds the conference being filled by the current Parse call; partParser_ParsingResult
        /// adds parts to it.
        /// </summary>
        private Conference conf = null;
        #endregion //Private Members

        #region Constructors
        public PConfStatus(String sParentNode) {

            ParentNode = sParentNode;
            ParsesNode = "Status_EV";

            InitPartStateParser();
        }
        #endregion //Constructors

        protected override bool Parse(XmlTextReader xmlReader) {

            Boolean bResult = false;

            // Clears the previous result so a call that is not positioned on Status_EV leaves no
            // earlier conference in place.
            conf = null;

            if (xmlReader.Name == ParsesNode) {


                // This must be assigned before the loop, because a Member element leads to
                // partParser_ParsingResult, which adds to conf.
                conf = new Conference();

                while (xmlReader.Read()) {

                    if (xmlReader.NodeType == XmlNodeType.Element) {

                        String sValue = null;

                        switch (xmlReader.Name) {

                            case "ConfId":
                                sValue = xmlReader.ReadString().Trim();
                                conf.ConfId = new ModelApi.Communication.Ctip2.ConferenceId(sValue);
                                break;

                            case "Number":
                                sValue = xmlReader.ReadString().Trim();
                                conf.Number = sValue;
                                break;

                            case "Comment":
                                sValue = xmlReader.ReadString().Trim();
                                conf.Comment = sValue;
                                break;

                            case "State":
                                sValue = xmlReader.ReadString().Trim();
                                // Enum.IsDefined with a string checks names only, and case
                                // matters, so text such as "1" or a different casing is skipped
                                // and CState keeps its default.
                                if (Enum.IsDefined(typeof(ModelApi.Communication.Ctip2.EConfState), sValue)) {

                                    conf.CState = (ModelApi.Communication.Ctip2.EConfState)Enum.Parse(typeof(ModelApi.Communication.Ctip2.EConfState), sValue);
                                }
                                break;

                            case "Type":
                                sValue = xmlReader.ReadString().Trim();
                                if (Enum.IsDefined(typeof(ModelApi.Communication.Ctip2.EConfType), sValue)) {

                                    conf.CType = (ModelApi.Communication.Ctip2.EConfType)Enum.Parse(typeof(ModelApi.Communication.Ctip2.EConfType), sValue);
                                }
                                break;

                            case "Member":

                                // The part parser works on the same reader, so after it returns
                                // the loop goes on from wherever that parser left the reader.
                                partParser.Read(xmlReader);

                                break;
                        }
                    }
                    else if ((xmlReader.NodeType == XmlNodeType.EndElement)) {

                        // Only the closing Status_EV tag ends the loop; closing tags of child
                        // elements are passed over.
                        if (xmlReader.Name == ParsesNode) {

                            break;
                        }
                    }
                }

                // A conference is reported only if a ConfId element was read; without one, nothing
                // is raised and Parse returns false.
                if (conf != null && conf.ConfId != null) {

                    FireParseResult(this, new DataEventArgs<Object>(conf));
                    bResult = true;
                }
            }

            return bResult;
        }

        private void InitPartStateParser() {

            partParser = new PConfPartStatus(ParsesNode);
            // Parts reach this parser only through this event, so the subscription has to exist
            // before the first Member element.
            partParser.ParsingResult += partParser_ParsingResult;
        }

        private void partParser_ParsingResult(object sender, DataEventArgs<object> e) {

            // Data that is not an IConferencePart, including null, is dropped without an error.
            ModelApi.Communication.Ctip2.IConferencePart data = e.Data as ModelApi.Communication.Ctip2.IConferencePart;

            if (data != null) {

                conf.Parts.Add(data);
            }
        }
    }
}
