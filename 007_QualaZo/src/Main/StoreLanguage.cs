namespace QualaZo.Main
{
  using System;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Markup;
  using Microsoft.Win32;
  using Galrolia.Localization;
  using QualaZo.Resources;

  /// <summary>
  /// Class to read external data (from where we can get language data)
  /// </summary>
  internal class StoreLanguage
  {     
    /// <summary>
    /// Registry key
    /// </summary>
    private static RegistryKey key = Registry.CurrentUser;

    /// <summary>
    /// Reads the language identifier
    /// </summary>
    /// <returns>App language</returns>
    private static AppLanguage GetUserLang()
    {
      // Any installed UI culture other than Polish gives English, so the initial Polish value is
      // always replaced.
      AppLanguage lang = AppLanguage.POLISH;

      string code = CultureInfo.InstalledUICulture.Name;
      // The comparison is on the whole culture name, so only "pl-PL" counts as Polish, in any
      // letter case.
      if (code.ToLower() == "pl-pl")
      {
        lang = AppLanguage.POLISH;
      }
      else
      {
        lang = AppLanguage.ENGLISH;
      }

      return lang;
    }

    /// <summary>
    /// Gets the starting localization.
    /// </summary>
    /// <param name="lang">The lang.</param>
    internal static void StartLocale(Main.AppLanguage lang)
    {
      string locale = "en-gb";
      if (lang == AppLanguage.POLISH)
      {
        locale = "pl-pl";
      }

      // Any language other than Polish gets the "en-gb" culture.
      CultureInfo culturei18n = new CultureInfo(locale);
      try
      {
        // OverrideMetadata throws if it is called a second time for FrameworkElement, so that
        // exception is swallowed and the language set the first time is kept.
        FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(culturei18n.IetfLanguageTag)));
      }
      catch (Exception)
      {
      }

      if (lang == AppLanguage.POLISH)
      {
        // Only Polish loads a resource; English relies on the default strings.
        I18N.Initialize(ViewResource.cti2lang_pl_PL);
      }
    }

    /// <summary>
    /// Gets the language.
    /// </summary>
    /// <param name="lang">The lang.</param>
    internal static void GetLanguage(out AppLanguage lang)
    {
      bool gotLang = false;
      lang = AppLanguage.ENGLISH;
      RegistryKey SubKey = key.OpenSubKey(@"Software\Galrolia\QualaZo\");
      if (SubKey != null)
      {
        // A registry value that is not a string reads as null and falls through to the system
        // language.
        string culture = SubKey.GetValue("Culture") as string;
        if (!String.IsNullOrEmpty(culture))
        {
          if (((string)culture).ToLower() == "pl-pl")
          {
            lang = AppLanguage.POLISH;
            gotLang = true;
          }
        }
      }

      // A saved culture other than Polish is not taken as English; it falls back to the system UI
      // culture.
      if (!gotLang)
      {
        lang = StoreLanguage.GetUserLang();
      }
    }

    /// <summary>
    /// Determines whether this instance has forced lang of the specified language.
    /// </summary>
    /// <param name="lang">The language.</param>
    /// <returns>Return true if is valid</returns>
    internal static bool HasForcedLang(out AppLanguage lang)
    {
      bool hasForcedLang = false;
      lang = AppLanguage.ENGLISH;

      string[] args = System.Environment.GetCommandLineArgs();

      string requestedLang = string.Empty;
      foreach (string arg in args)
      {
        // Only the first matching argument counts; the check is case-sensitive, so "-L=" is
        // ignored.
        if (arg.StartsWith("-l=") || arg.StartsWith("/l="))
        {
          hasForcedLang = true;
          requestedLang = arg.Substring(3, arg.Length - 3);
          break;
        }
      }

      if (hasForcedLang)
      {
        // An unknown value such as "-l=de" still returns true, with the language left as English.
        if (requestedLang.ToLower() == "pl")
        {
          lang = AppLanguage.POLISH;
        }
        else if (requestedLang.ToLower() == "en")
        {
          lang = AppLanguage.ENGLISH;
        }
      }

      return hasForcedLang;
    }
  }
}
