namespace QualaZo.Controller.ViewController
{
    /// <summary>
    /// Common base of the account, forwarding and lock configuration controllers.
    /// </summary>
    internal interface IBaseConfigController
    {
    }
}
