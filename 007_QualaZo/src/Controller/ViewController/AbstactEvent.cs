namespace QualaZo.Controller.Events
{
    /// <summary>
    /// Base of the events handed to IController.NewEvent.
    /// </summary>
    internal abstract class AbstactEvent
    {
    }
}
