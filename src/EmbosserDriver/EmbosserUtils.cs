/*
 * Picks an embosser driver from a type name and builds a new driver instance on each call.
 */
using System;

namespace BraillePrinterApp.EmbosserDriver
{
    public static class EmbosserUtils
    {
        public static IEmbosserDriver GetDriver(string type)
        {
            // The name is trimmed and lowercased first, so " IndexEverest " selects
            // IndexEverestDriver; any other name throws NotSupportedException quoting the
            // untrimmed input.
            return type.Trim().ToLowerInvariant() switch
            {
                "indexeverest" => new IndexEverestDriver(),
                "indexeverestv3" => new IndexEverestV3Driver(),
                "braillebox" => new BrailleBoxDriver(),
                "index4x4pro" => new Index4x4Pro(),
                "index4waves" => new Index4WavesDriver(),
                "braillo300" => new Braillo300(),
                _ => throw new NotSupportedException($"Embosser type '{type}' is not supported.")
            };
        }
    }
}
