namespace QualaZo.Controller.Model.PhoneStateController.States
{
    using log4net;
    using QualaZo.Controller.Model.PhoneStateController.States;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

    using IPhoneStateChange = QualaZo.Controller.Model.Ctip2ControllerCommands.SubStates.IPhoneStateChange;
    using Galrolia.Localization;
    using QualaZo.Controller.Interfaces;
    using QualaZo.Controller.Commands;
}
