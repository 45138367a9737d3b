namespace QualaZo.Controller.ViewController
{
    /// <summary>
    /// Marker of the function tab controller that AppCommand visits.
    /// </summary>
    internal interface IFunctionTabController
    {
    }
}
