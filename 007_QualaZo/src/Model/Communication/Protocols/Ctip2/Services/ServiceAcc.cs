/*
 * Carries an AccParam and, when drawn out, passes it to the handler's DoOnAccServise, so the
 * handler decides how to store it.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    class ServiceAcc : ModelApi.Communication.Ctip2.IService
    {
        public void DrawOut(IServiceHandler handler)
        {
            handler.DoOnAccServise(Acc);
        }

        public AccParam Acc
        {
            get;
            set;
        }
    }
}
