using System.ComponentModel.DataAnnotations.Schema;

namespace BraillePrinterApp.Models;

/// <summary>
/// A profile's own copy of a paper layout, edited in the embosser setup.
/// </summary>
public class ProfilePaperLayout
{
    public int Id { get; set; }
    public string PaperSize { get; set; } = string.Empty;
    public int MaxCharsPerLine { get; set; }
    public int MaxLinesPerPage { get; set; }
    public int CharsPerLine { get; set; }
    public int LinesPerPage { get; set; }
    public int BindingMarginChars { get; set; }
    public int TopMarginInLines { get; set; }

    public int EmbosserProfileId { get; set; }
    public EmbosserProfile EmbosserProfile { get; set; } = null!;

    [NotMapped]
    public string DisplayName => PaperSize;
}
