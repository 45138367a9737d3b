/*
 * Contact with a uint id, name, phone number and uint group, all writable.
 */
namespace QualaZo.Model.ModelApi.DataBaseAPI
{
    public interface IContact
    {
        uint ID { get; set; }
        string Name { get; set; }
        string PhoneNumber { get; set; }
        uint Group { get; set; }
    }
}
