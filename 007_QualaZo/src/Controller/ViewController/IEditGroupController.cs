/*
 * Group editor: EditGroup takes a title, the Group, an allowMigration flag and an
 * OnGroupEditResultHandler.
 */
using SeldaRix.Data;
using QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IEditGroupController : IEditGroupControllerElement, IUIController
    {
        void EditGroup(string sTitle, Group group, bool allowMigration, OnGroupEditResultHandler handler);
    }
}
