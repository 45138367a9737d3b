/*
 * Holds a collection of line entries, each a PeldavexLine, and marks both classes for storage in
 * application settings as XML. Each PeldavexLine keeps persisted fields (id, button name, display
 * type, line numbers) beside runtime channel counters that XML serialization skips, and reports
 * changes through PropertyChanged. Serialize and Deserialize turn one line into an XML string and
 * back, and Clone copies only the persisted fields. PeldavexLines reads and writes its whole list
 * under a single SerializationInfo key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Schema;

namespace SeldaRix.Data
{
    [Serializable]
    [SettingsSerializeAsAttribute(SettingsSerializeAs.Xml)]
    public class PeldavexLines
    {
        /// <summary>
        /// Public field, so XmlSerializer writes it as a child element holding every PeldavexLine
        /// in order.
        /// </summary>
        public List<PeldavexLine> PeldavexLinesCollection;

        public PeldavexLines()
        {
            // Starts empty rather than null, so callers can add entries straight away.
            this.PeldavexLinesCollection = new List<PeldavexLine>();
        }

        /// <summary>
        /// Reads the same key that GetObjectData writes, so the two key strings must stay
        /// identical.
        /// </summary>
        public PeldavexLines(SerializationInfo info, StreamingContext context)
        {
            // Becomes null if the stored value is not a List<PeldavexLine>.
            object tmp = info.GetValue("PeldavexLinesCollection", typeof(List<PeldavexLine>));
            this.PeldavexLinesCollection = tmp as List<PeldavexLine>;
            
        }
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PeldavexLinesCollection", this.PeldavexLinesCollection);
        }
    }

    [Serializable]
    [SettingsSerializeAsAttribute(SettingsSerializeAs.Xml)]
    public class PeldavexLine : System.ComponentModel.INotifyPropertyChanged, System.ICloneable
    {
        private int? id;
        private string buttonName;
        private int peldavexLineDisplayType;
        private List<int> lineList;

        /// <summary>
        /// Runtime counters: XmlSerializer reads only public members, and the public properties
        /// below carry XmlIgnore, so these values are not saved and start at zero or false after
        /// loading.
        /// </summary>
        [XmlIgnore]
        private int inducedChannels;
        [XmlIgnore]
        private int busyChannels;
        [XmlIgnore]
        private bool talkingOnChannel;


        public PeldavexLine()
        {
            this.lineList = new List<int>();            
        }

        public int? Id
        {
            get { return this.id; }
            // Unlike the other persisted setters, this one raises no PropertyChanged, so listeners
            // do not see Id changes.
            set { if (this.id != value) { this.id = value; } }
        }

        public string ButtonName
        {
            get { return this.buttonName; }
            // Strings compare by value, so assigning an equal name raises no event.
            set { if (this.buttonName != value) { this.buttonName = value; this.RaisePropertyChanged("ButtonName"); } }
        }

        public int PeldavexLineDisplayType
        {
            get { return this.peldavexLineDisplayType; }
            set { if (this.peldavexLineDisplayType != value) { this.peldavexLineDisplayType = value; this.RaisePropertyChanged("PeldavexLineDisplayType"); } }
        }

        public List<int> LineList
        {
            get { return this.lineList; }
            // Lists compare by reference, so assigning a different list with the same numbers
            // still raises the event, while changing items inside the current list raises none.
            set { if (this.lineList != value) { this.lineList = value; this.RaisePropertyChanged("LineList"); } }
        }

        /// <summary>
        /// These setters raise the event on every assignment, even when the value is unchanged.
        /// </summary>
        [XmlIgnore]
        public int InducedChannels { get { return this.inducedChannels; } set { this.inducedChannels = value; this.RaisePropertyChanged("InducedChannels"); } }
        [XmlIgnore]
        public int BusyChannels { get { return this.busyChannels; } set { this.busyChannels = value; this.RaisePropertyChanged("BusyChannels"); } }
        [XmlIgnore]
        public bool TalkingOnChannel { get { return this.talkingOnChannel; } set { this.talkingOnChannel = value; this.RaisePropertyChanged("TalkingOnChannel"); } }

        /// <summary>
        /// Returns null when no name is set.
        /// </summary>
        public override string ToString()
        {
            return this.ButtonName;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Kept out of binary serialization, so subscribers are not stored with the object.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler propertyChangedHandler;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // A lock-free add: it combines the delegate with the snapshot and swaps it in only
                // if the field still holds that snapshot. If another thread changed it in between,
                // CompareExchange returns the newer value, and the loop retries with that value.
                PropertyChangedEventHandler origHandler = propertyChangedHandler;
                PropertyChangedEventHandler newHandler;
                do
                {
                    newHandler = origHandler;
                    PropertyChangedEventHandler d = (PropertyChangedEventHandler)System.Delegate.Combine(newHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, d, newHandler);
                }
                while (origHandler != newHandler);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove on the latest snapshot.
                PropertyChangedEventHandler origHandler = propertyChangedHandler;
                PropertyChangedEventHandler newHandler;
                do
                {
                    newHandler = origHandler;
                    PropertyChangedEventHandler d = (PropertyChangedEventHandler)System.Delegate.Remove(newHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, d, newHandler);
                }
                while (origHandler != newHandler);
            }
        }

        /// <summary>
        /// Called when a property of the object has changed.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, args);
        }

        #endregion

        public XmlSchema GetSchema()
        {
            return null;
        }

        public string Serialize()
        {
            XmlSerializer ser = new XmlSerializer(typeof(PeldavexLine));
            StringBuilder strBld = new StringBuilder();
            // Disposing the writer flushes it into strBld, so the string is read only after the
            // using block ends.
            using (XmlWriter writer = XmlWriter.Create(strBld))
            {
                ser.Serialize(writer, this);
                writer.Close();
            }
            return strBld.ToString();

        }

        public object Deserialize(string xml)
        {
            // Reads what Serialize writes: a whole document, XML declaration included.
            using (XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(xml)))
            {
                // With no resolver, the reader does not fetch external entities or DTDs named in
                // the input.
                xmlTextReader.XmlResolver = null;
                var serializer = new XmlSerializer(typeof(PeldavexLine));
                // Builds and returns a new instance and leaves this one unchanged, so callers must
                // cast the result to PeldavexLine.
                var obj = serializer.Deserialize(xmlTextReader);
                return obj;
            }

        }

        public object Clone()
        {
            // Copies the numbers into a new list, so editing the clone's LineList does not touch
            // the original's.
            List<int> cloneLines = new List<int>();
            cloneLines.AddRange(this.LineList);
            // The clone has no PropertyChanged subscribers, and its runtime counters keep their
            // defaults of zero and false.
            return new PeldavexLine()
            {
                PeldavexLineDisplayType = this.PeldavexLineDisplayType,
                ButtonName = this.ButtonName,
                Id = this.Id,
                LineList = cloneLines
            };
        }


    }

    /// <summary>
    /// Stored as these numbers in PeldavexLine.PeldavexLineDisplayType. ListUser shows only the
    /// channels with connections, All every channel of the lines, ListLast the channels with
    /// their history.
    /// </summary>
    public enum EPeldavexLineDisplayType
    {
        /// <summary>
        /// These numbers are what PeldavexLineDisplayType stores, so changing one changes how saved
        /// entries read back.
        /// </summary>
        ListUser = 0,
        All = 1,
        ListLast = 2
    }
}
