using System.Collections.Generic;

namespace QualaZo.Model.ModelApi.DataBaseAPI
{
    /// <summary>
    /// Group with id, name, a maximize flag and ContactList of uint values, the type of
    /// IContact.ID.
    /// </summary>
    public interface IGroup
    {
        uint ID { get; set; }
        bool MaximizeContacts { get; set; }
        string Name { get; set; }
        List<uint> ContactList { get; set; }
    }
}
