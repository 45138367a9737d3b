/*
 * Entry point through which a conference controller accepts an IConferCtrlCmd.
 */
using QualaZo.Controller.Model.Conferences.Commands;

namespace QualaZo.Controller.Model.Conferences
{
    interface IConferencesControllerElement
    {
        void ServeConferencesController(IConferCtrlCmd cmd);
    }
}
