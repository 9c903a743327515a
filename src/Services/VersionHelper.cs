/*
 * Reads the executing assembly's version and formats it for display, falling back to "1.0.0" when
 * it is unavailable.
 */
using System.Reflection;

namespace BraillePrinterApp.Services;

public static class VersionHelper
{
    public static string GetApplicationVersion()
    {
        try
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            if (version != null)
            {
                // Format as Major.Minor.Build if Revision is 0, otherwise include Revision
                if (version.Revision == 0)
                    return $"{version.Major}.{version.Minor}.{version.Build}";
                else
                    return version.ToString();
            }
            return "1.0.0"; // fallback
        }
        catch
        {
            return "1.0.0"; // fallback
        }
    }

    public static string GetFormattedVersion()
    {
        return "Version " + GetApplicationVersion();
    }
}
