/*
 * Reads an AppType_ANS answer and raises an IResAppType built from its AppType element. The
 * element text is turned into an EAppType by name, and bad text becomes an exception.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Log {
    #region Using Directives
    using ModelApi.Communication.Ctip2;
    using ModelApi.Communication.Ctip2.Log;
    using QualaZo_II.Tools;
    using System;
    using System.Xml;
    using Protocols.Ctip2.Log;
    #endregion //Using Directives

    internal class PResAppType : Parser {

        #region Constructors
        public PResAppType(String sParentNode) {

            ParentNode = sParentNode;
            ParsesNode = "AppType_ANS";
        }
        #endregion //Constructors

        protected override bool Parse(XmlTextReader xmlReader) {
            Boolean bResult = false;
            // This is set on the reader passed in, so it also holds for whatever reads from that
            // reader afterwards.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            IResAppType resultData = null;

            // Unlike other parsers, this one does not check the current node name first; it reads
            // until the closing AppType_ANS tag.
            while (xmlReader.Read()) {

                if (xmlReader.NodeType == XmlNodeType.Element) {

                    switch (xmlReader.Name) {

                        case "AppType":
                            resultData = GetAppType(xmlReader.ReadString().Trim());
                            break;
                    }
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement)) {

                    if (xmlReader.Name == ParsesNode) {

                        break;
                    }
                }
            }

            // This is true even when no AppType element was found, and in that case null is raised
            // as the data.
            bResult = true;

            FireParseResult(this, new DataEventArgs<Object>(resultData));

            return bResult;
        }

        private IResAppType GetAppType(string p) {
            var data = new ResAppType();

            try {
                // Enum.Parse is case-sensitive and also accepts numeric text, so "3" gives
                // (EAppType)3 even if no member has that value.
                data.AppType = (EAppType)Enum.Parse(typeof(EAppType), p);
            }
            catch {

                // Any parse failure, including empty text, becomes one exception, for example
                // "AppType enum parse error (Foo)!!!" for the text Foo.
                string sError = string.Format("AppType enum parse error ({0})!!!",p);
                throw new Exception(sError);
            }
            

            return data;
        }
    }
}
