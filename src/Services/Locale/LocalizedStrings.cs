/*
 * Looks up UI strings from embedded resources in a chosen culture and lets the app switch that
 * culture by name. SetCulture has to run before strings are read if they are to follow the saved
 * language, as App startup does.
 */
using System;
using System.Reflection;
using System.Resources;

namespace BraillePrinterApp.Services.Locale;

public static class LocalizedStrings
{
    private static ResourceManager _resourceManager = new ResourceManager("BraillePrinterApp.Resources.Locale.strings",
                typeof(LocalizedStrings).Assembly);

    private static System.Globalization.CultureInfo _currentCulture = System.Globalization.CultureInfo.CurrentUICulture;

    /// <summary>
    /// A missing key comes back wrapped in exclamation marks, so untranslated text shows on screen
    /// instead of an empty label.
    /// </summary>
    public static string Get(string key) =>
         _resourceManager.GetString(key, _currentCulture) ?? $"!!{key}!!";

    public static void SetCulture(string cultureName)
    {
        // Matching ignores case, so "Arabic", "AR" and "ar" all select Arabic; any other name,
        // such as "System", falls to the default branch.
        switch (cultureName.ToLowerInvariant())
        {
            case "arabic":
            case "ar":
                _currentCulture = new System.Globalization.CultureInfo("ar");
                break;
            case "english":
            case "en":
                _currentCulture = new System.Globalization.CultureInfo("en");
                break;
            default:
                // An earlier choice set the default below; clearing it reads the system language again.
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = null;
                _currentCulture = System.Globalization.CultureInfo.CurrentUICulture; // "System"
                break;
        }
        // Setting these defaults makes threads started later use the same culture for formatting
        // and resources.
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = _currentCulture;
        System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = _currentCulture;
    }
}
