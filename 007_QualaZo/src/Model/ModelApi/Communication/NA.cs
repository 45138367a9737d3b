/*
 * Turns integer or string codes into NACode values, returning NACode.NA_UNKNOWN when the input
 * names no defined member.
 */
namespace QualaZo.Model.ModelApi.Communication
{
    public static class NA
    {
        public static NACode IntToNA(int code)
        {
            if (System.Enum.IsDefined(typeof(NACode), code))
            {
                return (NACode)code;
            }
            else
                return NACode.NA_UNKNOWN;
        }

        public static NACode StringToNA(string code)
        {
            NACode nACode = NACode.NA_UNKNOWN;
            try
            {
                // Enum.Parse is case-sensitive here, and null or unknown names throw and are
                // caught; unlike IntToNA, numeric text such as "999" is returned as that number
                // without any IsDefined check.
                nACode = (NACode)System.Enum.Parse(typeof(NACode), code);
            }
            catch (System.Exception)
            {
                nACode = NACode.NA_UNKNOWN;
            }

            return nACode;
        }
    }
}
