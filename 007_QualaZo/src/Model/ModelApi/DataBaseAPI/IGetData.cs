/*
 * Lookups by uint id: one contact or group, several by id list, or every group at once.
 */
using System.Collections.Generic;

namespace QualaZo.Model.ModelApi.DataBaseAPI
{
    public interface IGetData
    {
        // Contact
        IContact GetContact(uint ID);
        List<IContact> GetContacts(List<uint> IDs);
        // Group
        IGroup GetGroup(uint id);
        List<IGroup> GetGroups(List<uint> IDs);
        List<IGroup> GetAllGroups();
    }
}
