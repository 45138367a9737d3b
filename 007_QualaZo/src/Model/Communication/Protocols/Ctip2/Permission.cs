/*
 * Holds access levels for the public, internal and private books. New instances grant ReadAndWrite
 * on the private book, while the other two start at their enum's zero value.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class Permission : IPermission
    {
        public Permission()
        {
            PrivateBook = ETypeOfPrivateBookPermission.ReadAndWrite;
        }

        public ETypeOfPublicBookPermission PublicBook { get; set; }
        
        public ETypeOfInternalBookPermission InternalBook { get; set; }
        
        public ETypeOfPrivateBookPermission PrivateBook { get; set; }
    }
}
