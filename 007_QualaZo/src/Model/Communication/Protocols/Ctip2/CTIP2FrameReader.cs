/*
 * Turns raw bytes arriving on a connection into complete XCTIP frames and raises events for each
 * one. The constructor subscribes DoOnRead to the connection, and DoOnRead appends each chunk to a
 * MemoryStream. ReadStream drains that stream in pieces of up to 250 bytes, and Process converts
 * each piece to text and appends it to the shared xmlParts buffer. ExtractMainTag cuts every
 * finished XCTIP element out of xmlParts, raising OnReadFrame with the whole frame and
 * OnXMLReceived with the declaration plus the trimmed inner content. Text without a closing tag
 * stays in xmlParts until later chunks complete it. After Dispose the stream is null, and incoming
 * data is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using System.IO;
using System.Text.RegularExpressions;
using QualaZo.QualaZo_II.General;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    class CTIP2FrameReader : ICTIP2FrameReader, IDisposable {
        //===========================================================================
        // Constants 
        //===========================================================================
        public const short TYP_CTIP = 0x1;
        public const short ANOTHER_FRAME = -2;
        /// <summary>
        /// These markers delimit one frame in the incoming text. The IndexOf searches in
        /// ExtractMainTag are case-sensitive, so only this exact spelling opens or closes a frame.
        /// </summary>
        public const string BEGIN_TAG = "<XCTIP>";
        public const string END_TAG = "</XCTIP>";
        /// <summary>
        /// Initial capacity only; the MemoryStream grows beyond it when more data is written.
        /// </summary>
        private const int MEM_STREAM_SIZE = 5000;

        #region Events

        //===========================================================================
        // Raised Events 
        //===========================================================================
        private  EventHandler<DataEventMultiArgs<short, string>>  readFrameHandler;
        /// <summary>
        /// Backing delegates for the two events. The add and remove accessors replace them with
        /// Interlocked.CompareExchange instead of taking a lock.
        /// </summary>
        private  EventHandler<DataEventMultiArgs<short, string>>  xmlReceivedHandler;
        //===========================================================================
        // CTIP2FrameReader.OnXMLReceived
        //===========================================================================
        public event EventHandler<DataEventMultiArgs<short, string>> OnXMLReceived
        {
            // Builds the combined delegate from a snapshot and retries whenever another thread
            // replaced the field between the read and the swap, so concurrent subscriptions are
            // not lost.
            add {
                EventHandler<DataEventMultiArgs<short, string>> oldHandler;
                EventHandler<DataEventMultiArgs<short, string>> newHandler;
                do {
                    oldHandler = this.xmlReceivedHandler;
                    newHandler = (EventHandler<DataEventMultiArgs<short, string>>)System.Delegate.Combine((Delegate)oldHandler, (Delegate)value);
                } while (!object.ReferenceEquals(System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<short, string>>>(ref this.xmlReceivedHandler, newHandler, oldHandler), oldHandler));
            }
            // Delegate.Remove returns the same delegate when the handler was never added, so the
            // swap still succeeds and the subscription list is unchanged.
            remove {
                EventHandler<DataEventMultiArgs<short, string>> oldHandler;
                EventHandler<DataEventMultiArgs<short, string>> newHandler;
                do {
                    oldHandler = this.xmlReceivedHandler;
                    newHandler = (EventHandler<DataEventMultiArgs<short, string>>)System.Delegate.Remove((Delegate)oldHandler, (Delegate)value);
                } while (!object.ReferenceEquals(System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<short, string>>>(ref this.xmlReceivedHandler, newHandler, oldHandler), oldHandler));
            }
        }

        //===========================================================================
        // CTIP2FrameReader.OnReadFrame
        //===========================================================================
        public event EventHandler<DataEventMultiArgs<short, string>> OnReadFrame
        {
            // Same retry scheme as OnXMLReceived, applied to readFrameHandler.
            add
            {
                EventHandler<DataEventMultiArgs<short, string>> oldHandler;
                EventHandler<DataEventMultiArgs<short, string>> newHandler;
                do
                {
                    oldHandler = this.readFrameHandler;
                    newHandler = (EventHandler<DataEventMultiArgs<short, string>>)System.Delegate.Combine((Delegate)oldHandler, (Delegate)value);
                } while (!object.ReferenceEquals(System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<short, string>>>(ref this.readFrameHandler, newHandler, oldHandler), oldHandler));
            }
            remove
            {
                EventHandler<DataEventMultiArgs<short, string>> oldHandler;
                EventHandler<DataEventMultiArgs<short, string>> newHandler;
                do
                {
                    oldHandler = this.readFrameHandler;
                    newHandler = (EventHandler<DataEventMultiArgs<short, string>>)System.Delegate.Remove((Delegate)oldHandler, (Delegate)value);
                } while (!object.ReferenceEquals(System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<short, string>>>(ref this.readFrameHandler, newHandler, oldHandler), oldHandler));
            }
        }

        #endregion

        //===========================================================================
        // Fields
        //===========================================================================
        private bool disposed = false;
        IConnection connection = null;
        /// <summary>
        /// Holds bytes received but not yet converted to text. Its Position marks how far
        /// ReadStream has consumed them.
        /// </summary>
        MemoryStream stream = new MemoryStream(MEM_STREAM_SIZE);
        /// <summary>
        /// Text accumulated across chunks until a closing XCTIP tag appears. It can hold the end of
        /// one frame together with the start of the next.
        /// </summary>
        System.Text.StringBuilder xmlParts = new System.Text.StringBuilder(200);

        //===========================================================================
        // Constructors
        //===========================================================================
        public CTIP2FrameReader(IConnection connection) {
            // A null connection throws ArgumentNullException. Otherwise DoOnRead is attached, so
            // frames can be raised as soon as the constructor returns.
            if(connection != null) {
                this.connection = connection;
                this.connection.onRead += new ReadHandler(DoOnRead);
            } else {
                throw new ArgumentNullException();
            }
        }

        
		//===========================================================================
		// Destructors
		//===========================================================================
		~CTIP2FrameReader() {
			// The finalizer path passes false, which only marks the instance as disposed and does
			// not touch the stream.
			CleanUp(false);
		}
        
		//===========================================================================
		// Methods  
		//===========================================================================
		public void Dispose() {
			CleanUp(true);
			GC.SuppressFinalize(this);
		}

		//===========================================================================
		// CTIP2FrameReader.CleanUp
		//===========================================================================
		private void CleanUp(bool disposing) {
			// The stream is disposed at most once because it is set to null afterwards. disposed
			// is set on every call, including repeated ones.
			if(!disposed) {
				if(disposing) {
					// dispose managed resources
					if(stream != null) {
						stream.Dispose();
						stream = null;
					}
				}
			}
			disposed = true;
		}

		//===========================================================================
		// CTIP2FrameReader.DoOnRead
		//===========================================================================
		private void DoOnRead(byte[] buff, int size) {
			// After Dispose the stream is null, and any incoming data is dropped here.
			if(stream != null) {
				// Saves Position, appends the chunk at the end, and then restores Position, so
				// ReadStream starts at the first byte it has not consumed yet.
				long pos = stream.Position;
				stream.Seek(0, SeekOrigin.End);
				stream.Write(buff, 0, size);
				stream.Seek(pos, SeekOrigin.Begin);
				ReadStream();
			}
		}

		//===========================================================================
		// CTIP2FrameReader.ReadStream
		//===========================================================================
		private void ReadStream() {
			try {
				if(stream != null) {
					// Reads at most 250 bytes per pass. For example, a 600-byte backlog is handled
					// as 250, 250 and 100 bytes by the recursion below.
					int count = (int)System.Math.Min(250L, stream.Length - stream.Position);
					byte[] ba = new byte[count];
					stream.Read(ba, 0, count);
					string ibmS = ChangeCodePage.EncodeIBMLat2(ba);
					ba = ChangeCodePage.EncodeIBMLat2(ibmS);

					Process(TYP_CTIP, ba);
					// Recurses until every buffered byte has gone to Process, then replaces the
					// stream with an empty one so consumed bytes are not kept. Incomplete frames
					// survive the reset because their text already sits in xmlParts.
					if(stream != null && stream.Position < stream.Length) {
						ReadStream();
					} else {
						if(stream != null) {
							stream.Close();
						}
						stream = new MemoryStream(MEM_STREAM_SIZE);
					}
				}
			} catch(Exception e) {
				// Any failure, including one from ExtractMainTag, is rethrown as a plain Exception
				// with this method's name prefixed. Messages therefore chain as
				// "CTIP2FrameReader.ReadStream: CTIP2FrameReader.ExtractMainTag: ...".
				throw new Exception("CTIP2FrameReader.ReadStream: " + e.Message);
			}
		}

		//===========================================================================
		// CTIP2FrameReader.Process
		//===========================================================================
		private void Process(short type, byte[] data) {
			// Only TYP_CTIP data is handled; any other type falls to default and is ignored.
			switch(type) {
				case TYP_CTIP:
					string sBuf = ChangeCodePage.EncodeIBMLat2(data);
					sBuf = FormatXml.CleanString(sBuf); // nelze zde pouzit trim() protoze xml muze obsahovat vice jak jeden prazdny element
					// Appending before extraction lets a frame that is split across several
					// 250-byte pieces be completed by a later piece.
					xmlParts.Append(sBuf);
					ExtractMainTag(type);
					break;
				default:
					break;
			}
		}

		//===========================================================================
		// CTIP2FrameReader.ExtractMainTag
		//===========================================================================
		private bool ExtractMainTag(short type) {
			bool extracted = false;
			try {
				// Any declaration is taken from the very start of the buffer, and the frame search
				// runs on the text that follows it.
				string s = ExtractXMLHead();
				string message = "";
				string s2 = xmlParts.ToString().Substring(s.Length);
				// Trace with head "<?xml version="1.0"?>" and s2 "<XCTIP><A/></XCTIP>": the start
				// is 0, the inner start is 7, the end tag is at 11 and the frame ends at 19. That
				// gives a frame length of 19 and a message length of 4, so the message is "<A/>".
				int iXCTIPStart = s2.IndexOf(BEGIN_TAG);
				int iEndXCTIPIBeginXCTIP = iXCTIPStart + BEGIN_TAG.Length;
				int iEndXCTIPStart = s2.IndexOf(END_TAG);
				int iEndXCTIPIEndXCTIP = iEndXCTIPStart + END_TAG.Length;
				int lenXCTIP2 = iEndXCTIPIEndXCTIP - iXCTIPStart;
				int lenMessage = iEndXCTIPStart - iEndXCTIPIBeginXCTIP;
				// Nothing is extracted until a closing tag is present; a partial frame stays in
				// xmlParts and false is returned. If a closing tag has no opening tag before it,
				// iXCTIPStart is -1, the frame Substring throws, and the error is rethrown
				// wrapped.
				if(iEndXCTIPStart > -1) {
					message = s2.Substring(iEndXCTIPIBeginXCTIP, lenMessage);
					// OnReadFrame receives the declaration plus the complete element, tags
					// included. OnXMLReceived later receives the declaration plus only the trimmed
					// inner content.
					FireOnReadFrame(type, s + s2.Substring(iXCTIPStart, lenXCTIP2));
					extracted = true;
					// odstranime bily znaky<space><tab><CR><LF> na zacatku a na konci retezce <xctip></xctip>
					message = message.Trim();

					// uriznuti cele zpravy <xctip></xctip> z bufferu
					string xml = s + message;
					// Cuts everything up to and including the first closing tag out of xmlParts.
					// This also drops the declaration and any stray text that came before the
					// frame.
					xmlParts.Remove(0, xmlParts.ToString().IndexOf(END_TAG) + END_TAG.Length);
					if(xmlParts.Length > 0) {
						string residue = xmlParts.ToString();
						xmlParts.Remove(0, residue.Length);
						xmlParts.Append(residue);
					}
					// OnXMLReceived is raised only after the buffer has been cut, so a handler
					// already sees xmlParts without this frame.
					DoOnXML(type, xml);
					// The recursion handles several frames that arrived in one piece. Each call
					// removes one frame, and a trailing partial frame ends the recursion because
					// no closing tag is found.
					if(xmlParts.Length > 0) {
						ExtractMainTag(type);
					}
				}
			} catch(Exception e) {
				throw new Exception("CTIP2FrameReader.ExtractMainTag: " + e.Message);
			}
			return extracted;
		}

		//===========================================================================
		// CTIP2FrameReader.ExtractXMLHead
		//===========================================================================
		private string ExtractXMLHead() {
			string head = "";
			try {
				string s = xmlParts.ToString();
				// Matches, from the start of the buffer, optional whitespace, a <?...?>
				// instruction and the next '<'. The lazy .+? stops at the first "?>", and
				// Singleline lets the instruction span line breaks.
				string xmlHeadTag = @"^\s*<\s*?\?.+?\s*?\?>\s*?<";
				Regex rgx = new Regex(xmlHeadTag, RegexOptions.Singleline);
				Match match = rgx.Match(s);
				if(match.Success) {
					// For "<?xml version="1.0"?>\r\n<XCTIP>", the match ends with the '<' of
					// XCTIP, which is cut here; Trim on return then drops the line break. Without
					// a declaration, the head is empty and the whole buffer is searched.
					head = match.Value.Substring(0, (match.Value.Length - 1)); // odstraneni '<'
					s = s.Substring(head.Length);
				}
			} catch(Exception e) {
				throw new Exception("CTIP2FrameReader.ExtractXMLHead: " + e.Message);
			}
			return head.Trim();
		}

		//===========================================================================
		// CTIP2FrameReader.DoOnXML
		//===========================================================================
		private void DoOnXML(short type, string xml) {
			// A null or empty string is not reported. So a frame with no declaration and only
			// whitespace inside raises OnReadFrame but not OnXMLReceived.
			if(xmlReceivedHandler != null && xml != null && xml != String.Empty) {
				xmlReceivedHandler(this, new DataEventMultiArgs<short, string>(type, xml));
			}
		}

		//===========================================================================
		// CTIP2FrameReader.FireOnReadFrame
		//===========================================================================
		private void FireOnReadFrame(short type, string xml) {
			// Handlers run synchronously inside extraction, on the caller of DoOnRead. An
			// exception thrown by a handler is wrapped by ExtractMainTag and again by ReadStream.
			if(readFrameHandler != null) {
				readFrameHandler(this, new DataEventMultiArgs<short, string>(type, xml));
			}
		}
    }
}
