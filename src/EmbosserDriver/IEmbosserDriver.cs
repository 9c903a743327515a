using BraillePrinterApp.Models;

namespace BraillePrinterApp.EmbosserDriver
{
    /// <summary>
    /// One embosser model's output: PrintService sets the job and sends or saves GetFinalContent().
    /// </summary>
    public interface IEmbosserDriver
    {
        ProfilePaperLayout Layout { get; set; }
        bool Duplex { get; set; }
        int PageNumberingMode { get; set; }
        int? StartPage { get; set; }
        int? EndPage { get; set; }
        int NumberOfCopies { get; set; }
        string brailleContent { get; set; }
        string? header { get; set; }
        string? footer { get; set; }

        string GetFinalContent();
    }
}
