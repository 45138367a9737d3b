/*
 * Display modes numbered PERMAMENT 0 through MODE 3.
 */
namespace QualaZo.Model.ModelApi.DisplayableData
{
    public enum EDisplayDataType
    {
        PERMAMENT = 0,
        BLINK,
        NORMAL,
        MODE
    }
}
