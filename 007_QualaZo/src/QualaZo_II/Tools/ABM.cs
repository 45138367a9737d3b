/*
 * Request codes as uint values, fixed explicitly from New 0 to SetState 10.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public enum ABM : uint
    { 
        New = 0,
        Remove = 1,
        QueryPos = 2,
        SetPos = 3,
        GetState = 4,
        GetTaskbarPos = 5,
        Activate = 6,
        GetAutoHideBar = 7,
        SetAutoHideBar = 8,
        WindowPosChanged = 9,
        SetState = 10     
    }
}
