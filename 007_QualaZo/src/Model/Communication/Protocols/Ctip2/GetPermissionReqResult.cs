/*
 * Carries the IPermission given at construction; the constructor is internal but the setter is
 * public.
 */
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class GetPermissionReqResult
    {
        public IPermission Permission { get; set; }

        internal GetPermissionReqResult(IPermission permission)
        {
            Permission = permission;
        }
    }
}
