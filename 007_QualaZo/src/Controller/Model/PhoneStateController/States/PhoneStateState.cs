namespace QualaZo.Controller.Model.PhoneStateController.States
{
    using log4net;
    using QualaZo.Controller.Model.PhoneStateController.States;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

    using Galrolia.Localization;
    using QualaZo.Controller.Commands;
}
