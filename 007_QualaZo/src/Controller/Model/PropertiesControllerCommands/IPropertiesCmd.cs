/*
 * Command for the properties controller: VisitPropertiesController receives the
 * IPropertiesController to act on.
 */
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.PropertiesControllerCommands
{
    internal interface IPropertiesCmd : IAbstractCommand
    {
        void VisitPropertiesController(IPropertiesController controller);
    }
}
