namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    /// <summary>
    /// A services collection that fills itself as the services are drawn out to it.
    /// </summary>
    internal interface IServicesCollectionObject : IServicesCollection, IServiceHandler
    {
    }
}
