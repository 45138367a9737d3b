/*
 * Writes one TObject to a file and reads it back, either as XML through XmlSerializer or, for the
 * Binary formatter, as Json.NET text that SimplerAES encrypts and stores as Base64. Serialize
 * records the file, object and mode, then runs StartSerialization either on the calling thread or
 * on one low-priority background thread per instance. Both write paths do nothing while
 * App.DBSAVE_OFF is set. Deserialize reads whichever file name was stored last, by the constructor
 * or an overload. For Binary files it tries the current JSON settings, then the older
 * date-converter settings, then BinaryFormatter, and returns default(TObject) when all of them
 * fail.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using SeldaRix.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Serializacja i deserializacja plików
    /// </summary>
    /// <typeparam name="TObject">Typ obiektu</typeparam>
    public class Serialization<TObject>
    {
        #region Variables
        /// <summary>
        /// Raised at the start of a write and lowered after it, on success or failure. As a static
        /// field of a generic class, it is shared by every instance with the same TObject.
        /// </summary>
        public static volatile bool Serializing = false;
        /// <summary>
        /// Per-instance counterpart of Serializing, with the same raise and lower points.
        /// </summary>
        public volatile bool IsSerializing = false;
        /// <summary>
        /// Background writer for asynchronous saves. It is replaced only when it is null or reports
        /// ThreadState.Stopped.
        /// </summary>
        private Thread SerializeThread = null;
        /// <summary>
        /// Read on every step of a write and every read. The overloads taking a file name overwrite
        /// it, so it always holds the last target used.
        /// </summary>
        private string fileName;
        private SerializationFormatter serializeType;
        /// <summary>
        /// Only selects the "Asynchronous"/"Synchronous" label in the debug timing line.
        /// </summary>
        private bool isAsyncMode;
        private object serObject;

        #endregion

        #region Public

        /// <summary>
        /// Konstruktor inicjujący wstępne nazwę pliku i rodzaj serializacji
        /// </summary>
        /// <param name="fileName">Nazwa pliku</param>
        /// <param name="formatter">Formatter serializacji</param>
        public Serialization(string fileName, SerializationFormatter formatter)
        {
            this.fileName = fileName;
            serializeType = formatter;
        }

        #region Serialization
        /// <summary>
        /// Serializuje obiekt
        /// </summary>
        /// <param name="e">Parametr obiektu</param>
        private void StartSerialization(object e)
        {
            // With DBSAVE_OFF set, nothing is written and neither flag is touched.
            if (!QualaZo.Main.App.DBSAVE_OFF)
            {
                XmlSerializer xs;
                DateTime wstart = DateTime.Now;
                TimeSpan wdiff = new TimeSpan();

                // A null file name or null object ends the call silently, without raising the
                // flags.
                if (fileName != null && e != null)
                {
                    string directory = Path.GetDirectoryName(fileName);
                    // Creates the missing parent folder first, so the FileStream or WriteAllText
                    // below can create the file.
                    if (directory != null && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                    // Any failure while writing is swallowed; only the two flags are reset and the
                    // caller gets no signal.
                    try
                    {
                        Serializing = true;
                        IsSerializing = true;

                        {
                            switch (serializeType)
                            {
                                case SerializationFormatter.Binary:
                                    {
                                        // The Binary formatter produces JSON text, not
                                        // BinaryFormatter output. GetSerializer(true) attaches
                                        // JsonPropertiesResolver, so that resolver shapes only
                                        // what is written.
                                        StringBuilder sb = new StringBuilder();
                                        using (StringWriter sw = new StringWriter(sb))
                                        using (JsonWriter writer = new JsonTextWriter(sw))
                                        {
                                            GetSerializer(true).Serialize(writer, e);
                                        }
                                        SimplerAES aes = new SimplerAES();
                                        string encrypted = aes.Encrypt(sb.ToString());

                                        // Deletes the old file first and ignores any failure to do
                                        // so; WriteAllText below creates or overwrites the file
                                        // either way.
                                        try
                                        {
                                            if (File.Exists(fileName))
                                                File.Delete(fileName);
                                        }
                                        catch
                                        {
                                        }

                                        // The file holds Base64 text, which is why Deserialize
                                        // reads it back with ReadAllText before decrypting.
                                        File.WriteAllText(fileName, encrypted);
                                        break;
                                    }
                                case SerializationFormatter.Xml:
                                    {
                                        // FileMode.Create truncates an existing file, so a shorter
                                        // XML document leaves no trailing bytes from the old one.
                                        using (FileStream fs = new FileStream(fileName, FileMode.Create,
                                                                                         FileAccess.Write))
                                        {
                                            xs = new XmlSerializer(typeof(TObject));
                                            xs.Serialize(fs, e);
                                            fs.Flush();
                                            fs.Close();
                                        }
                                        break;
                                    }
                            }

                            // Timing is logged only when the write succeeded; the catch path skips
                            // it.
                            wdiff = DateTime.Now - wstart;
                            System.Diagnostics.Debug.WriteLine(
                                string.Format("{1} Serialization Duration [ms]: {0} ({2})",
                                wdiff.TotalMilliseconds, isAsyncMode ? "Asynchronous" : "Synchronous", fileName));

                            Serializing = false;
                            IsSerializing = false;
                        }
                    }
                    catch
                    {
                        Serializing = false;
                        IsSerializing = false;
                    }
                }

            }
        }

        /// <summary>
        /// Fallback used only when reading. Dates use JavaScriptDateTimeConverter ("new Date(...)"
        /// syntax) instead of ISO strings; every other setting matches GetSerializer.
        /// </summary>
        private static JsonSerializer GetOldSerializer(bool serializeOptions)
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.Converters.Add(new JavaScriptDateTimeConverter());
            serializer.NullValueHandling = NullValueHandling.Ignore;
            serializer.ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor;
            // ReferenceLoopHandling.Serialize together with PreserveReferencesHandling.Objects
            // writes $id/$ref markers. Cycles and shared objects are therefore stored once and
            // restored as the same instance.
            serializer.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
            serializer.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            // TypeNameHandling.Objects writes $type for each object so derived types come back as
            // themselves. Reading needs this same setting, which both factories share.
            serializer.TypeNameHandling = TypeNameHandling.Objects;
            // Writes pass true and reads pass false, so the custom contract resolver never takes
            // part in deserialization.
            if (serializeOptions)
            {
                serializer.ContractResolver = new JsonPropertiesResolver();
            }
            return serializer;
        }

        private static JsonSerializer GetSerializer(bool serializeOptions)
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.NullValueHandling = NullValueHandling.Ignore;
            serializer.ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor;
            serializer.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
            serializer.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            serializer.TypeNameHandling = TypeNameHandling.Objects;
            if (serializeOptions)
            {
                serializer.ContractResolver = new JsonPropertiesResolver();
            }
            // Dates are written as ISO 8601 strings, parsed back as DateTimeOffset, and keep their
            // DateTimeKind through RoundtripKind.
            serializer.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            serializer.DateParseHandling = DateParseHandling.DateTimeOffset;
            serializer.DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind;
            return serializer;
        }

        /// <summary>
        /// Wywołuje serializację obiektu
        /// </summary>
        /// <param name="obj">Obiekt</param>
        /// <param name="isAsync">Czyserializować asynchronicznie</param>
        public void Serialize(TObject obj, bool isAsync)
        {
            if (!QualaZo.Main.App.DBSAVE_OFF)
            {
                // Stored before the thread check, so these fields change even when no new write is
                // started.
                isAsyncMode = isAsync;
                serObject = obj;
                if (isAsync)
                {
                    // While an earlier background write has not reached Stopped, this call starts
                    // nothing and the new object is not written.
                    if (SerializeThread == null || SerializeThread.ThreadState == ThreadState.Stopped)
                    {
                        ParameterizedThreadStart pts = new ParameterizedThreadStart(StartSerialization);
                        SerializeThread = new Thread(pts);
                        SerializeThread.IsBackground = true;
                        // Lowest priority and background status keep the save from competing with
                        // the UI and from keeping the process alive at exit.
                        SerializeThread.Priority = ThreadPriority.Lowest;
                        // The object is passed as the thread argument, so StartSerialization
                        // receives it as its parameter e.
                        SerializeThread.Start(obj);
                    }
                }
                else
                {
                    // Synchronous mode blocks the caller until the file is written.
                    StartSerialization(obj);
                }
            }
        }

        /// <summary>
        /// Wywołuje serializację obiektu
        /// </summary>
        /// <param name="obj">Obiekt</param>
        /// <param name="isAsync">Czyserializować asynchronicznie</param>
        public void Serialize(TObject obj, bool isAsync, string fileName)
        {
            if (!QualaZo.Main.App.DBSAVE_OFF)
            {
                // The running thread keeps reading this.fileName, so switching targets mid-write
                // would redirect it. The code therefore waits only when the name differs. With the
                // same name it does not wait, and Serialize then starts nothing while that thread
                // is alive.
                if (SerializeThread != null && SerializeThread.IsAlive && this.fileName != fileName)
                    SerializeThread.Join();
                this.fileName = fileName;
                Serialize(obj, isAsync);
            }
        }
        #endregion

        #region Deserialization
        /// <summary>
        /// Deserializuje plik ustawiony w konstruktorze do obiektu
        /// </summary>
        /// <returns>Obiekt</returns>
        public TObject Deserialize()
        {
            // Returned unchanged when no file name is set or every Binary attempt fails.
            TObject objRet = default(TObject);

            FileStream fs;
            XmlSerializer xs;
            DateTime wstart = DateTime.Now;
            TimeSpan wdiff = new TimeSpan();

            if (fileName != null)
            {
                switch (serializeType)
                {
                    case SerializationFormatter.Binary:
                        {
                            // The attempts are nested: each catch runs the next format. A null
                            // result is turned into an exception so it also falls through to the
                            // next attempt.
                            try
                            {
                                string temp = string.Empty;
                                try
                                {
                                    SimplerAES aes = new SimplerAES();
                                    // The file is Base64 ciphertext. Decrypting yields the JSON
                                    // text that both JSON attempts parse.
                                    temp = aes.Decrypt(File.ReadAllText(fileName));
                                    using (StringReader sr = new StringReader(temp))
                                    {
                                        objRet = (TObject)GetSerializer(false).Deserialize(sr, typeof(TObject));
                                        if (objRet == null) throw new Exception();
                                    }
                                }
                                catch
                                {
                                    try
                                    {
                                        using (StringReader sr = new StringReader(temp))
                                        {
                                            // Second attempt on the same decrypted text, using the
                                            // older "new Date(...)" date handling.
                                            objRet = (TObject)GetOldSerializer(false).Deserialize(sr, typeof(TObject));
                                            if (objRet == null) throw new Exception();
                                        }
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            // Last attempt treats the raw file bytes as a
                                            // BinaryFormatter stream.
                                            using (fs = System.IO.File.OpenRead(fileName))
                                            {
                                                fs.Seek(0, SeekOrigin.Begin);
                                                BinaryFormatter bf = new BinaryFormatter();
                                                fs.Position = 0;
                                                objRet = (TObject)bf.Deserialize(fs);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            break;
                        }
                    case SerializationFormatter.Xml:
                        {
                            // Unlike the Binary path, the XML path has no catch: a missing file or
                            // invalid XML throws to the caller.
                            using (fs = System.IO.File.OpenRead(fileName))
                            {
                                fs.Seek(0, SeekOrigin.Begin);
                                xs = new XmlSerializer(typeof(TObject));
                                fs.Position = 0;
                                objRet = (TObject)xs.Deserialize(fs);
                            }
                            break;
                        }
                }
            }

            // Logged even when no file name was set or nothing was read.
            wdiff = DateTime.Now - wstart;
            System.Diagnostics.Debug.WriteLine(string.Format("Deserialization Duration [ms]: {0} ({1})",
                wdiff.TotalMilliseconds, fileName));

            return objRet;
        }

        /// <summary>
        /// Deserializuje podany plik do obiektu
        /// </summary>
        /// <returns>Obiekt</returns>
        public TObject Deserialize(string fileName)
        {
            TObject objRet = default(TObject);

            // Overwrites the stored name, so a later Serialize(obj, isAsync) writes back to this
            // same file.
            this.fileName = fileName;
            objRet = Deserialize();

            return objRet;
        }
        #endregion
        #endregion
    }
}
