namespace BraillePrinterApp.Models;

/// <summary>
/// Where a profile sends its output; PrintService takes (int) of it: 1 prints, 2 saves a BRF.
/// </summary>
public enum OutputType
{
    None,
    Printer,
    File
}
