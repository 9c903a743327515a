/*
 * Holds one paper size read from Data/Embossers.json inside an embosser's list, with limits and
 * defaults for line width, page length and both margins. Its link to models comes from that
 * nesting, since Embossers is skipped in JSON.
 */
using System.Text.Json.Serialization;

namespace BraillePrinterApp.Models;

/// <summary>
/// A paper size an embosser model takes; profiles copy these into ProfilePaperLayout rows.
/// </summary>
public class PaperLayout
{
    public int Id { get; set; }

    [JsonPropertyName("paperSize")]
    public string PaperSize { get; set; } = string.Empty;

    /// <summary>
    /// The JSON key is singular, maxCharPerLine, unlike the property name.
    /// </summary>
    [JsonPropertyName("maxCharPerLine")]
    public int MaxCharsPerLine { get; set; }

    [JsonPropertyName("maxLinesPerPage")]
    public int MaxLinesPerPage { get; set; }

    [JsonPropertyName("charsPerLine")]
    public int CharsPerLine { get; set; }

    [JsonPropertyName("linesPerPage")]
    public int LinesPerPage { get; set; }

    [JsonPropertyName("bindingMarginChars")]
    public int BindingMarginChars { get; set; }

    [JsonPropertyName("topMarginInLines")]
    public int TopMarginInLines { get; set; }

    [JsonIgnore]
    public List<Embosser> Embossers { get; set; } = [];
}
