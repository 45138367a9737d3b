/*
 * Wraps an XML fragment in an XCTIP frame, pretty-prints it and sends it on a connection.
 * SendFrame can prepend an XML declaration built from XmlVersion and Encoding, then adds the XCTIP
 * tags and passes the text through FormatXML. FormatXML reparses the text with XmlDocument and
 * writes it back indented with tabs. The formatted text is converted to bytes with ChangeCodePage,
 * OnSendFrame is raised with the unformatted frame text, and the bytes go to IConnection.Send. If
 * the wrapped fragment is not well-formed, FormatXML throws, and nothing is raised or sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.General;
using System.IO;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
   class CTIP2FrameWriter:ICTIP2FrameWriter {

       //===========================================================================
       // Constants
       //===========================================================================
       public const string BEGIN_TAG = "<XCTIP>";
       public const string END_TAG = "</XCTIP>";

       private const byte ctip2FrameType = 0x01;

       #region Events

       //===========================================================================
       // Raised Events
       //===========================================================================
       private  EventHandler<DataEventArgs<string>>  sendFrameHandler;
       //===========================================================================
       //  CTIP2FrameWriter.OnSendFrame
       //===========================================================================
       public event EventHandler<DataEventArgs<string>> OnSendFrame
       {
           // Lock-free subscribe: retries the CompareExchange until no other thread has changed
           // sendFrameHandler between the read and the swap, so concurrent subscriptions are not
           // lost.
           add
           {
               EventHandler<DataEventArgs<string>> oldHandler;
               EventHandler<DataEventArgs<string>> newHandler;
               do
               {
                   oldHandler = this.sendFrameHandler;
                   newHandler = (EventHandler<DataEventArgs<string>>)System.Delegate.Combine((Delegate)oldHandler, (Delegate)value);
               } while (!object.ReferenceEquals(System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<string>>>(ref this.sendFrameHandler, newHandler, oldHandler), oldHandler));               
           }
           remove
           {
               EventHandler<DataEventArgs<string>> oldHandler;
               EventHandler<DataEventArgs<string>> newHandler;
               do
               {
                   oldHandler = this.sendFrameHandler;
                   newHandler = (EventHandler<DataEventArgs<string>>)System.Delegate.Remove((Delegate)oldHandler, (Delegate)value);
               } while (!object.ReferenceEquals(System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<string>>>(ref this.sendFrameHandler, newHandler, oldHandler), oldHandler));
           }
       }
       #endregion

       //===========================================================================
       // Fields 
       //===========================================================================
        private string encoding;
        /// <summary>
        /// Set to "1.0" by the constructor and written into the declaration exactly as stored.
        /// </summary>
        private string xmlVersion;

        IConnection connection = null;

     
       //===========================================================================
       // Properties 
       //===========================================================================
       public string Encoding {
           get { return encoding; }
           set { encoding = value; }
       }
       public string XmlVersion {
           get { return xmlVersion; }
           set { xmlVersion = value; }
       }


       //===========================================================================
       // Constructors
       //===========================================================================
       public CTIP2FrameWriter(IConnection conn) {
           // A null connection throws ArgumentNullException, which is why SendFrame can call
           // connection.Send without a null check.
           if(conn != null) {
               connection = conn;
               Encoding = String.Empty;
               XmlVersion = "1.0";
           } else {
               throw new ArgumentNullException();
           }
       }
        
       //===========================================================================
       // Methods 
       //===========================================================================


       //===========================================================================
       //  CTIP2FrameWriter.FormatXml
       //===========================================================================
       private string FormatXML(string XML) {
           string outStr = "";
           try {
               XmlDocument doc = new XmlDocument();
               // A null resolver stops LoadXml from fetching any external DTD or entity that the
               // text refers to.
               doc.XmlResolver = null;
               doc.LoadXml(XML);
               System.Text.StringBuilder sb = new System.Text.StringBuilder();
               StringWriter sw = new StringWriter(sb);
               XmlTextWriter xtw = new XmlTextWriter(sw);
               // Each nesting level is indented by one tab, and each element starts on a new line.
               xtw.Formatting = Formatting.Indented;
               xtw.Indentation = 1;
               xtw.IndentChar = '\t';

               doc.WriteTo(xtw);
               // A CRLF is appended after the written document.
               outStr = sb.ToString() + "\r\n";
           } catch(Exception e) {
               // Parse errors from LoadXml and write errors are rethrown as a plain Exception with
               // this prefix and the original message.
               throw new Exception("ICTIP2FrameWriter.FormatXML: " + e.Message);
           }
           return outStr;
       }

       //===========================================================================
       //  CTIP2FrameWriter.SendFrame
       //===========================================================================
       public void SendFrame(string sXML, bool sendXMLHeader) {
           // For example, with sXML "<A/>" and the header requested, the text before formatting is
           // "<?xml version="1.0"?><XCTIP><A/></XCTIP>". When Encoding is non-empty, an encoding
           // attribute is inserted before "?>".
           System.Text.StringBuilder sb = new System.Text.StringBuilder();
           // procedure creates the xctip frame
           if(sendXMLHeader) {
               sb.Append("<?xml version=\"" + XmlVersion + "\"");
               if(Encoding != String.Empty)
                   sb.Append(" encoding=\"" + Encoding + "\"");
               sb.Append("?>");
           }

           sb.Append(BEGIN_TAG);
           sb.Append(sXML);
           sb.Append(END_TAG);

           // The XCTIP tags provide the single root, so sXML may contain several elements or text,
           // but it must be well-formed content or LoadXml throws.
           string s = FormatXML(sb.ToString());
           byte[] s_in = ChangeCodePage.EncodeIBMLat2(s);

           // Subscribers see the frame before formatting and encoding. They are notified before
           // Send runs, so the event has already fired even if Send then fails.
           FireOnSendFrame(sb.ToString());
           connection.Send(s_in);
       }

       //===========================================================================
       //  CTIP2FrameWriter.FireOnSendFrame
       //===========================================================================
       private void FireOnSendFrame(string frame) {
           if(sendFrameHandler != null) {
               sendFrameHandler(this, new DataEventArgs<string>(frame));
           }
       }
   }
}
