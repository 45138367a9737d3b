using QualaZo;
using System.Linq;

namespace QualaZo.QualaZo_II.General
{
    /// <summary>
    /// Parsuje otrzymane zewnętrzne parametry uruchomienia programu, tak by móc sprawdzic czy zawierają podane a parametry
    /// </summary>
    internal static class AppArgsParser
    {
        /// <summary>
        /// Sprawdzenie czy otrzymane zewnętrzne parametry zawierają wyszyktwane parametry
        /// /a=par_a
        /// </summary>
        /// <param name="list">Tablica otrzymanych parametrów</param>
        /// <param name="param">Szukany parametr</param>
        /// <returns>True jeśli otrzymano parametr</returns>
        internal static bool Contains(string[] list, string param)
        {
            var retVal = false;
            // A null argument array or a null or empty parameter gives false.
            if (list != null && !string.IsNullOrEmpty(param))
            {
                // This is a whole-argument, case-sensitive match: "/a=par_a" matches only that
                // exact string, not "/A=par_a" or "/a=other".
                retVal = list.Contains(param);
            }
            return retVal;
        }
    }
}
