using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController
{
    /// <summary>
    /// What a view command (AppCommand) may reach: the content facade plus the view controllers.
    /// </summary>
    internal interface IAppContentFacade : IContentFacade,
                                           IStateControllerElement,
                                           IDisplayWindowControllerElement,
                                           IActionTabControllerElement,
                                           IFunctionTabControllerElement,
                                           IDisplayControllerElement,
                                           ITrayNotificationControllerElement,
                                           ICanvasControllerElement,
                                           IServicesPanelControllerElement,
                                           ICallControllerElement,
                                           ILinesControllerElement,
                                           IPeldavexLinesConfigControllerElement
    {
    }
}
