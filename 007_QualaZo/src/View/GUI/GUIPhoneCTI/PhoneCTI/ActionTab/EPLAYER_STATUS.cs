/*
 * Tracks a player's status as int codes, from 0 for not ready to 4 once playback has ended.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public enum EPLAYER_STATUS : int
    { 
        PLAYER_STATUS_NOT_READY = 0,
        PLAYER_STATUS_READY_STOPPED = 1,
        PLAYER_STATUS_PLAYING = 2,
        PLAYER_STATUS_PAUSED = 3,
        PLAYER_STATUS_ENDED = 4
    }
}
