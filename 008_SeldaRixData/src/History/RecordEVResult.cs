using System;

namespace SeldaRix.Data.History
{
    /// <summary>
    /// A recording event from the CTI server: which call (CR, HId of its history entry) on which
    /// line (Src_Id), the recording's id and its link once saved.
    /// </summary>
    [Serializable]
    public class RecordEVResult
    {
        public string Src_Id { get; set; }
        public string RecId { get; set; }
        public string CR { get; set; }
        public string HId { get; set; }
        public string Link { get; set; }
        public ERecordState? State { get; set; }
    }

    public enum ERecordState
    {
        Record_OK
    }

    /// <summary>
    /// The recordings of one history entry.
    /// </summary>
    [Serializable]
    public class RecordingsCollectionDB
    {
        public string SessionId { get; set; }
        public RecordingDB[] Recording { get; set; }
    }

    [Serializable]
    public class RecordingDB
    {
        public string Id { get; set; }
        public string Sub_Id { get; set; }
        public string Filepath { get; set; }
        public string History_Id { get; set; }
        public string Number { get; set; }
        public PropertiesDB Properties { get; set; }
    }

    /// <summary>
    /// What is known of a recorded call.
    /// </summary>
    [Serializable]
    public class PropertiesDB
    {
        public string Id { get; set; }
        public string Info { get; set; }
        public string RingDuration { get; set; }
        public string RecDuration { get; set; }
        public string ACL { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string Number { get; set; }
        public string ClipName { get; set; }
        public string ClipNumber { get; set; }
        public string ColpName { get; set; }
        public string ColpNumber { get; set; }
        public string DialName { get; set; }
        public string DialNumber { get; set; }
    }
}
