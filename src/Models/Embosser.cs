using System.Text.Json.Serialization;

namespace BraillePrinterApp.Models;

/// <summary>
/// An embosser model; Type is the driver key EmbosserUtils.GetDriver takes.
/// </summary>
public class Embosser
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("type")]
    public string Type { get; set; } = string.Empty;

    [JsonPropertyName("paperLayouts")]
    public List<PaperLayout> PaperLayouts { get; set; } = [];
}
