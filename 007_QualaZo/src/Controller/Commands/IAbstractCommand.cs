namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Basic type of command
    /// </summary>
    public interface IAbstractCommand
    {
        /// <summary>
        /// The result tells the caller whether the command ran; what counts as failure is decided
        /// by each command.
        /// </summary>
        bool Execute();
    }
}
