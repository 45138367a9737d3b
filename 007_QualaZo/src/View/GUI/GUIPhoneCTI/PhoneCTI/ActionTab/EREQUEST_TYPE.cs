/*
 * Chooses the protocol of a request, FTP as 0 and HTTP as 1.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public enum EREQUEST_TYPE : int
    { 
        FTP_REQUEST = 0,
        HTTP_REQUEST = 1
    }
}
