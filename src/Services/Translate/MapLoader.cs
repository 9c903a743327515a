/*
 * Reads braille translation tables from JSON files in the Data/Tables folder next to the
 * application binaries, either as a whole flat string map or as one named section of a larger
 * file.
 */
using System.Text.Json;
using System.IO;
using System.Text.Json.Nodes;

namespace BraillePrinterApp.Services.Translate;

public static class MapLoader
{
    public static Dictionary<string, string> LoadMap(string fileName)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Data", "Tables", fileName);
        var json = File.ReadAllText(path);
        // A missing file throws, and a file holding the JSON literal null gives a null map.
        return JsonSerializer.Deserialize<Dictionary<string, string>>(json);
    }

    public static Dictionary<string, string> LoadSection(string fileName, string sectionKey)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Data", "Tables", fileName);
        var jsonText = File.ReadAllText(path);

        var root = JsonNode.Parse(jsonText);

        if (root?[sectionKey] is JsonObject section)
        {
            var result = new Dictionary<string, string>();
            foreach (var kv in section)
            {
                // Entries whose value is not a JSON string, such as numbers or nested objects, are
                // skipped; a missing or non-object section throws KeyNotFoundException.
                if (kv.Value is JsonValue val && val.TryGetValue(out string str))
                {
                    result[kv.Key] = str;
                }
            }
            return result;
        }

        throw new KeyNotFoundException($"Section '{sectionKey}' not found in {fileName}");
    }

}
