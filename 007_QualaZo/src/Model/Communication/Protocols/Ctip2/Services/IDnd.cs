namespace QualaZo.Model.Communication.Protocols.Ctip2.Services {
    /// <summary>
    /// Do Not Disturb state of a subscriber.
    /// </summary>
    public interface IDnd : IBaseService {
    }
}
