/*
 * Write operations: add and set take whole contact or group objects, while removal takes only the
 * uint id.
 */
namespace QualaZo.Model.ModelApi.DataBaseAPI
{
    public interface ISetData
    {
        void AddContact(IContact iContact);
        void AddGroup(IGroup iGroup);
        void RemoveContact(uint ID);
        void RemoveGroup(uint ID);
        void SetContact(IContact iContact);
        void SetGroup(IGroup iGroup);
    }
}
