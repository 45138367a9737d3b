/*
 * Writes App.RootConfigPath into log4net pattern output so a logging pattern can include that
 * folder.
 */
using System;
using log4net.Util;
using System.IO;
using QualaZo.Main;

namespace QualaZo.QualaZo_II.log4net
{
    public class SpecialFolderPattenrConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            writer.Write(App.RootConfigPath);
        }     
    }
}
