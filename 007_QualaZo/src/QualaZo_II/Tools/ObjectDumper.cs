using Newtonsoft.Json;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Text dump of an object for diagnostics: its properties as indented JSON; a reference back
    /// to an object above is left out.
    /// </summary>
    public static class ObjectDumper
    {
        public static string Dump(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.Indented, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }
    }
}
