using System;
using System.Xml.Serialization;
using QualaZo.Model.ModelApi.Communication.Ctip2;

// ReSharper disable once CheckNamespace
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// The root element is Update_REQ, not the class name.
    /// </summary>
    [XmlRoot("Update_REQ")]
    public class SetStateParam : IParam
    {
        public ushort CId { get; set; }
        public string Id { get; set; }
        public EAppState AppState { get; set; }
        /// <summary>
        /// [CTIP2] [09/2021_10/2021] To distinguish the AC state with stoping the operator from using his PC to perform the tasks
        /// </summary>
        public string AppInfo { get; set; }
        /// <summary>
        /// Kept out of the XML. SerializedCustomState writes it instead and returns null when
        /// unset, so XmlSerializer omits the element. Its empty setter exists because read-only
        /// properties are not serialized.
        /// </summary>
        [XmlIgnore()]
        public int? CustomState { get; set; }
        /// <summary>
        /// [CTIP2] [11/2021] CustomState tag should be present only when we sent not null value (to allow the server to properly distinguish whether to change state to 1 or not
        /// </summary>
        [XmlElement("CustomState")]
        public string SerializedCustomState { get { return CustomState.HasValue ? Convert.ToString(CustomState.Value) : null; } set { } }
        /// <summary>
        /// [CTIP2] [09/2021_10/2021] To distinguish the AC state with stoping the operator from using his PC to perform the tasks.
        /// </summary>
        public string AppInfoTime { get; set; }
    }
}
