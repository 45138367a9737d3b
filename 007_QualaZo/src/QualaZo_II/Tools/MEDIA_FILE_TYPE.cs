/*
 * File types 0 to 4; MEDIA_FILE_NUM is 5, one past the last type.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public enum MEDIA_FILE_TYPE
    {
        MEDIA_FILE_NONE = 0,
        MEDIA_FILE_H264,
        MEDIA_FILE_AVI,
        MEDIA_FILE_RMVB,
        MEDIA_FILE_MPG4,
        MEDIA_FILE_NUM
    }
}
