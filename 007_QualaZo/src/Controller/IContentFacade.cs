using QualaZo.Controller.ViewController;

namespace QualaZo.Controller
{
    /// <summary>
    /// What a non-view command may reach: every model and main controller entry point, each one
    /// Serve method of its element interface.
    /// </summary>
    internal interface IContentFacade : IMainControllerElement,
                                        IGuiControllerElement,
                                        Model.IDatabaseControllerElement,
                                        Model.IBookCollectorControllerElement,
                                        Model.IPropertiesControllerElement,
                                        Model.ICtip2ControllerElement,
                                        Model.IServicesControllerElement,
                                        Model.ICTIControllerElement,
                                        Model.IClientInfoControllerElement,
                                        INotificationsControllerElement,
                                        IAppSettingsControllerElement,
                                        IAccConfigControllerElement,
                                        IFwdConfigControllerElement,
                                        ILockConfigControllerElement,
                                        IMainUIControllerElement,
                                        Model.SfxController.ISfxControllerElement,
                                        ViewController.Voip.IMultimediaControllerElement,
                                        Model.VoIP.IVoIPControllerElement
    {
    }
}
