/*
 * Keeps application settings in a JSON file in the app data folder, loaded lazily into a static
 * cache the first time Current is read and replaced in that cache only after a successful save.
 * Missing, empty or unreadable files fall back to grade 1, the SimBraille font and the System
 * language.
 */
using System.Text.Json;
using BraillePrinterApp.Models;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using Avalonia.Media;
using Avalonia.Themes.Fluent;
using Avalonia.Styling;
using Avalonia;

namespace BraillePrinterApp.Services;

public static class SettingsService
{
    private static AppSettings _current;
    private const string SettingsFileName = "appsettings.json";

    public static AppSettings Current
    {
        get
        {
            // The first read loads from disk; later reads return the cached object, so later
            // changes to the file are not seen until Save replaces it.
            if (_current == null)
                _current = Load();
            return _current;
        }
        private set
        {
            _current = value;
        }
    }
    private static string GetSettingsFilePath()
    {
        var folder = Paths.GetAppDataFolder();
        return Path.Combine(folder, SettingsFileName);
    }

    public static AppSettings Load()
    {
        var filePath = GetSettingsFilePath();

        if (!File.Exists(filePath))
            return new AppSettings { Grade = 1, FontFamily = "SimBraille", Language = "System" };

        try
        {
            var json = File.ReadAllText(filePath);
            var settings = JsonSerializer.Deserialize<AppSettings>(json);
            // A file containing the JSON literal null deserializes to null, so the defaults are
            // substituted.
            if (settings == null)
            {
                settings = new AppSettings
                {
                    Grade = 1,
                    FontFamily = "SimBraille",
                    Language = "System"
                };
            }
            return settings;
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to load settings: " + ex.Message);
            return new AppSettings { Grade = 1, FontFamily = "SimBraille", Language = "System" };
        }
    }

    public static void Save(AppSettings settings)
    {
        var filePath = GetSettingsFilePath();

        try
        {
            var json = JsonSerializer.Serialize(settings, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(filePath, json);
            // The cache is updated only after the write succeeds; a failed write is logged and
            // Current keeps the earlier settings.
            Current = settings;     // update static cache

        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to save settings: " + ex.Message);
        }
    }

    public static FontFamily GetSafeFontFamily(string fontName)
    {
        try
        {
            // The name is resolved against the fonts bundled under the app's Assets/Fonts
            // resources; if no family name is found or construction throws, Arial is returned
            // instead.
            var fontFamily = new FontFamily($"avares://BraillePrinterApp/Assets/Fonts/#{fontName}");

            // Try to access a property to trigger loading
            if (!fontFamily.FamilyNames.Any())
                throw new Exception("Font family name not found in file.");

            return fontFamily;
        }
        catch
        {
            return new FontFamily("Arial"); // fallback
        }
    }

}
