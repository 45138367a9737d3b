namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// Flag element: an instance is written as an empty element (true), null writes none (false).
    /// </summary>
    public class FalseHideField
    {
    }
}
