/*
 * Maps a communication NACode to a message for display. Each listed code gets a fixed English text
 * passed through Galrolia.Localization.I18N._. NO_ERROR gets an empty string, and any other value
 * falls back to the enum's own name.
 */
using System;

namespace QualaZo.QualaZo_II.Tools
{
    internal static class HumanNA
    {
        public static string Get(Model.ModelApi.Communication.NACode code)
        {
            // Every branch, default included, replaces this null before the return.
            String strheader = null;
            switch (code)
            {
                // This protocol-level syntax failure has its own text, apart from the Pbx-labelled
                // codes below.
                case Model.ModelApi.Communication.NACode.ERROR:
                    strheader = Galrolia.Localization.I18N._("Protocol: Syntax protocol errror");
                   break;
                // Success maps to an empty string, not a message, so a caller can treat empty as
                // nothing to show.
                case Model.ModelApi.Communication.NACode.NO_ERROR:
                    strheader = String.Empty;
                    break;
                // NA_UNKNOWN is a named code with its own text, unlike unlisted values, which
                // reach default.
                case Model.ModelApi.Communication.NACode.NA_UNKNOWN:
                    strheader = Galrolia.Localization.I18N._("Unknown error code");
                    break;
                // Login and session codes: not logged in, locked, failed credentials and no right
                // to the Cti2 application.
                case Model.ModelApi.Communication.NACode.NotLoggedIn:
                    strheader = Galrolia.Localization.I18N._("User is not logged");
                    break;
                case Model.ModelApi.Communication.NACode.LoginBlocked:
                    strheader = Galrolia.Localization.I18N._("Central locking");
                    break;
                case Model.ModelApi.Communication.NACode.LoginFailed:
                    strheader = Galrolia.Localization.I18N._("Invalid login or password");
                    break;
                case Model.ModelApi.Communication.NACode.Cti2Forbidden:
                    strheader = Galrolia.Localization.I18N._("User can't use Cti2 application");
                    break;
                // Object and registration codes. The Pbx: label is part of the text passed to
                // I18N._ and is not added afterwards.
                case Model.ModelApi.Communication.NACode.ObjectIdIncorrect:
                    strheader = Galrolia.Localization.I18N._("Object doesn't exist");
                    break;
                case Model.ModelApi.Communication.NACode.ObjectCRIncorrect:
                    strheader = Galrolia.Localization.I18N._("PBX: CR id incorrect");
                    break;
                case Model.ModelApi.Communication.NACode.ObjectAlreadyRegistered:
                    strheader = Galrolia.Localization.I18N._("Pbx: Object is already registered");
                    break;
                case Model.ModelApi.Communication.NACode.ObjectNotRegistered:
                    strheader = Galrolia.Localization.I18N._("Pbx: Object is not registered");
                    break;
                // MaxObjectQuantity concerns registering more objects; NoResources below concerns
                // finishing an operation, and each keeps its own text.
                case Model.ModelApi.Communication.NACode.MaxObjectQuantity:
                    strheader = Galrolia.Localization.I18N._("Pbx: No resource to register more objects");
                    break;
                case Model.ModelApi.Communication.NACode.AlreadyLoggedIn:
                    strheader = Galrolia.Localization.I18N._("User is already logged in");
                    break;
                // Passkey and permission codes: a missing or invalid passkey, no permission, and a
                // locked phone.
                case Model.ModelApi.Communication.NACode.NoPasskey:
                    strheader = Galrolia.Localization.I18N._("Authorization password is missing");
                    break;
                case Model.ModelApi.Communication.NACode.NoPermission:
                    strheader = Galrolia.Localization.I18N._("No permission");
                    break;
                case Model.ModelApi.Communication.NACode.BlockedPhone:
                    strheader = Galrolia.Localization.I18N._("Subscriber's phone is locked");
                    break;
                case Model.ModelApi.Communication.NACode.InvalidPasskey:
                    strheader = Galrolia.Localization.I18N._("Authorization data is invalid");
                    break;
                // Call-handling codes for invalid numbers, missing parameters, busy subscribers or
                // lines, and bad connection or hold identifiers.
                case Model.ModelApi.Communication.NACode.InvalidNumber:
                    strheader = Galrolia.Localization.I18N._("Number does not exist");
                    break;
                case Model.ModelApi.Communication.NACode.NoParameter:
                   strheader = Galrolia.Localization.I18N._("Pbx: No parameter");
                    break;
                // Rejected maps to a general cannot-perform text with no more detail.
                case Model.ModelApi.Communication.NACode.Rejected:
                    strheader = Galrolia.Localization.I18N._("Unable to perform operation");
                    break;
                case Model.ModelApi.Communication.NACode.ObjectNotSub:
                     strheader = Galrolia.Localization.I18N._("Pbx:Initiator is not a subscriber");
                    break;
                case Model.ModelApi.Communication.NACode.NoProperDev:
                     strheader = Galrolia.Localization.I18N._("Initiator has no properly device");
                    break;
                case Model.ModelApi.Communication.NACode.ObjectBusy:
                     strheader = Galrolia.Localization.I18N._("Subscriber is busy");
                    break;
                case Model.ModelApi.Communication.NACode.LineBusy:
                     strheader = Galrolia.Localization.I18N._("Line is busy");
                    break;
                case Model.ModelApi.Communication.NACode.InvalidCallID:
                     strheader = Galrolia.Localization.I18N._("Pbx: Connection identifier is invalid");
                    break;
                case Model.ModelApi.Communication.NACode.InvalidHoldID:
                     strheader = Galrolia.Localization.I18N._("Pbx: Holded connection identifier is invalid");
                    break;
                case Model.ModelApi.Communication.NACode.NoSystemPh:
                     strheader = Galrolia.Localization.I18N._("No system phone");
                    break;
                // Resource, licence and command-parameter codes.
                case Model.ModelApi.Communication.NACode.NoResources:
                     strheader = Galrolia.Localization.I18N._("No resource to finish operation");
                    break;
                case Model.ModelApi.Communication.NACode.ExceededLicense:
                     strheader = Galrolia.Localization.I18N._("Licence has been exceeded");
                    break;
                case Model.ModelApi.Communication.NACode.InvalidParam:
                     strheader = Galrolia.Localization.I18N._("Invalid command parameter");
                    break;
                // Unlisted or undefined values fall back to Enum.ToString. That gives the member
                // name, or the number as text when the value has no named member. This text does
                // not go through I18N._.
                default:
                    strheader = code.ToString();
                    break;
            }
            return strheader;
        }
    }
}
