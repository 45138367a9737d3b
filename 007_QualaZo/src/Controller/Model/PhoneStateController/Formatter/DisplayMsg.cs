/*
 * Builds the text shown for one side of a call from its ISideInfo. GetCommentStr picks the first
 * that applies: the comment, then a restricted or hidden caller label, then the area code, and
 * otherwise an empty string. GetNumberStr returns the raw number. Both return the localized
 * "connection" label when no side info is given.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using Galrolia.Localization;

namespace QualaZo.Controller.Model.PhoneStateController.Formatter
{
    static class DisplayMsg
    {
        public static string GetCommentStr( ISideInfo value )
        {
            string address = I18N._("connection");
            if( value != null )
            {
                System.Diagnostics.Trace.Assert( value != null );
                ISideInfo sideInfo = (ISideInfo)value;
                // A non-empty comment always wins, even over a restricted or hidden CLIR type.
                if( !String.IsNullOrEmpty( sideInfo.Comment ) )
                {
                    address = sideInfo.Comment;
                }
                else if( sideInfo.ClirType != null && ( sideInfo.ClirType.Value == EClirType.Restricted || sideInfo.ClirType.Value == EClirType.Hidden ) )
                {
                    if( sideInfo.ClirType.Value == EClirType.Restricted )
                    {
                        if( string.IsNullOrEmpty( sideInfo.Number ) )
                        {
                            address = I18N._("Restricted number");
                        }
                        else
                        {
                            // A restricted caller whose number is known shows its area code and
                            // not the number, so a restricted number with area code 22 shows "22".
                            address = sideInfo.AreaCode;
                        }
                    }
                    else if( sideInfo.ClirType.Value == EClirType.Hidden )
                    {
                        address = I18N._("Unknown number");
                    }
                }
                else if( !String.IsNullOrEmpty( sideInfo.AreaCode ) )
                {
                    address = sideInfo.AreaCode;
                }
                else
                {
                    // A side with no comment, no CLIR restriction and no area code gets an empty
                    // string, not the "connection" label.
                    address = string.Empty;
                }
            }
            return address;
        }

        public static string GetNumberStr( ISideInfo value )
        {
            string address = I18N._("connection");
            if( value != null )
            {
                System.Diagnostics.Trace.Assert( value != null );
                ISideInfo sideInfo = (ISideInfo)value;
                // The number is returned as it is, so a null or empty Number comes through
                // unchanged.
                address = sideInfo.Number;
            }
            return address;
        }
    }
}
