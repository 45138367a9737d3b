/*
 * Converts stored call-history recordings into an XML-serializable collection, and loads such a
 * collection from an XML file. Clone builds new Recording and Properties objects from a
 * database-side collection, one entry at a time. ReadCollectionFromPath first checks that a
 * separate location is reachable, then deserializes the file at path. If the check fails or
 * anything throws, it returns null.
 */
using QualaZo.QualaZo_II.Tools;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace QualaZo.Model.Actions
{
    [XmlRoot("recordings")]
    public class RecordingsCollection
    {
        string _Id;
        Recording[] _Recording;

        /// <summary>
        /// Copies the session id and every recording field by field. If the source Recording is
        /// null, the existing Recording array is left as it was.
        /// </summary>
        public void Clone(SeldaRix.Data.History.RecordingsCollectionDB recordingsCollectionDB)
        {
            SessionId = recordingsCollectionDB.SessionId;

            if (recordingsCollectionDB.Recording != null)
            {
                // The array is sized to the source count, so 3 source entries fill indices 0 to 2
                // in order.
                Recording = new Recording[recordingsCollectionDB.Recording.Count()];
                for (int i = 0; i < recordingsCollectionDB.Recording.Count(); i++)
                {
                    Properties properties = new Properties()
                    {
                        ACL = recordingsCollectionDB.Recording[i].Properties.ACL,
                        ClipName = recordingsCollectionDB.Recording[i].Properties.ClipName,
                        ClipNumber = recordingsCollectionDB.Recording[i].Properties.ClipNumber,
                        ColpName = recordingsCollectionDB.Recording[i].Properties.ColpName,
                        ColpNumber = recordingsCollectionDB.Recording[i].Properties.ColpNumber,
                        Date = recordingsCollectionDB.Recording[i].Properties.Date,
                        DialName = recordingsCollectionDB.Recording[i].Properties.DialName,
                        DialNumber = recordingsCollectionDB.Recording[i].Properties.DialNumber,
                        Id = recordingsCollectionDB.Recording[i].Properties.Id,
                        Info = recordingsCollectionDB.Recording[i].Properties.Info,
                        Number = recordingsCollectionDB.Recording[i].Properties.Number,
                        RecDuration = recordingsCollectionDB.Recording[i].Properties.RecDuration,
                        RingDuration = recordingsCollectionDB.Recording[i].Properties.RingDuration,
                        Time = recordingsCollectionDB.Recording[i].Properties.Time,
                    };

                    Recording recording = new Recording()
                    {
                        Filepath = recordingsCollectionDB.Recording[i].Filepath,
                        History_Id = recordingsCollectionDB.Recording[i].History_Id,
                        Id = recordingsCollectionDB.Recording[i].Id,
                        Number = recordingsCollectionDB.Recording[i].Number,
                        Sub_Id = recordingsCollectionDB.Recording[i].Sub_Id,
                        Properties = properties,
                    };

                    Recording[i] = recording;
                }
            }
        }

        /// <summary>
        /// Serialized as a session_id child element of the recordings root.
        /// </summary>
        [XmlElement("session_id")]
        public string SessionId
        {
            get => _Id;
            set => _Id = value;
        }

        /// <summary>
        /// With XmlElement on an array, each entry becomes its own repeated recording element, with
        /// no wrapping element around them.
        /// </summary>
        [XmlElement("recording")]
        public Recording[] Recording
        {
            get => _Recording;
            set => _Recording = value;
        }

        /// <summary>
        /// The file at path is read only when pathToCheck answers the existence check, which is
        /// given 1000 as its second argument. Both a failed check and any exception give null, so
        /// callers cannot tell a missing file from malformed XML.
        /// </summary>
        public static RecordingsCollection ReadCollectionFromPath(string path, string pathToCheck)
        {
            RecordingsCollection collection = null;

            try
            {
                if (DownloadBinaryFile.CheckURLExists(pathToCheck, 1000))
                {
                    using (XmlTextReader reader = new XmlTextReader(path))
                    {
                        // Stops the reader from fetching external resources referenced by the
                        // document, such as DTDs.
                        reader.XmlResolver = null;
                        // Whitespace-only nodes are skipped, so indentation in the file does not
                        // reach the serializer.
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        // Attribute values are normalized and characters outside the allowed XML
                        // range cause an error, which the catch below turns into null.
                        reader.Normalization = true;

                        XmlSerializer serializer = new XmlSerializer(typeof(RecordingsCollection));
                        collection = (RecordingsCollection)serializer.Deserialize(reader);
                        reader.Close();
                    }
                }
            }
            catch
            {
                collection = null;
            }

            return collection;
        }
    }
}
