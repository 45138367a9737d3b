/*
 * Carries a single nullable EAppType, where null means no app type has been set.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Log
{
    internal class ResAppType:IResAppType
    {
        #region IResAppType Members        

        public EAppType? AppType
        {
            get;
            set;
        }

        
        #endregion
    }
}
