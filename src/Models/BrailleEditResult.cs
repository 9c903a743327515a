namespace BraillePrinterApp.Models;

/// <summary>
/// The edited braille and its translation, handed back by the edit braille dialog.
/// </summary>
public class BrailleEditResult
{
    public string BrailleOutput { get; set; } = string.Empty;
    public string TranslatedText { get; set; } = string.Empty;
}
