/*
 * Picks a per-user data folder named Dot under each platform's usual location and creates it
 * before returning it, so callers can write files there at once.
 */
using System;
using System.IO;

public static class Paths
{
    public static string GetAppDataFolder()
    {
        string folder;
        if (OperatingSystem.IsMacOS())
        {
            folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                "Library",
                "Application Support",
                "Dot"
            );
        }
        else if (OperatingSystem.IsWindows())
        {
            folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Dot"
            );
        }
        else
        {
            // Any system that is neither macOS nor Windows gets the ~/.local/share path.
            folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                ".local",
                "share",
                "Dot"
            );
        }
        // CreateDirectory does nothing when the folder already exists, so calling this repeatedly
        // is harmless.
        Directory.CreateDirectory(folder);
        return folder;
    }
}
