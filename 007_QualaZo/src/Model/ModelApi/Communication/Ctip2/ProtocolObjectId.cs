namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    /// <summary>
    /// Id of a protocol object (subscriber, line) as the server sends it. Two ids of the same kind
    /// with the same text are equal, so an id can be a dictionary key.
    /// </summary>
    public class ProtocolObjectId : IProtocolObjectId
    {
        public ProtocolObjectId(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public bool IsNullEmpty
        {
            get { return string.IsNullOrEmpty(Id); }
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == GetType() && ((ProtocolObjectId)obj).Id == Id;
        }

        public override int GetHashCode()
        {
            return Id == null ? 0 : Id.GetHashCode();
        }
    }

    public interface IConferenceId : IProtocolObjectId
    {
    }

    /// <summary>
    /// Id of a conference (ConfId).
    /// </summary>
    public class ConferenceId : ProtocolObjectId, IConferenceId
    {
        public ConferenceId(string id) : base(id)
        {
        }
    }

    public interface IConferencePartId : IProtocolObjectId
    {
    }

    /// <summary>
    /// Id of a conference member (MId).
    /// </summary>
    public class ConferencePartId : ProtocolObjectId, IConferencePartId
    {
        public ConferencePartId(string id) : base(id)
        {
        }
    }
}
