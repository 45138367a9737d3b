/*
 * Element states 0 to 11. Values 0 to 9 line up with EPartState, but 10 is normalDisconnect here
 * and NotAdded there.
 */
namespace QualaZo.Model.ModelApi.Communication.Conference
{
    public enum ElementState
    {
        New = 0,
        Dial,
        Connect,
        busy,
        reject,
        noAnswer,
        tpxD,
        invalidNo,
        service,
        noChannel,
        normalDisconnect,
        unknown
    }
}
