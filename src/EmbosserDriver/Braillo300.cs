using BraillePrinterApp.Models;
using BraillePrinterApp.EmbosserDriver.Braillo.PaperSizeProvider;

namespace BraillePrinterApp.EmbosserDriver
{
    /// <summary>
    /// The Braillo 300 takes the pages as they are, margins included, and has no setup sequence:
    /// the copies are the pages sent again.
    /// </summary>
    public class Braillo300 : EmbosserDriverBase
    {
        // A page holds no more lines than the paper size takes.
        protected override ProfilePaperLayout PageLayout() => new()
        {
            PaperSize = Layout.PaperSize,
            CharsPerLine = Layout.CharsPerLine,
            LinesPerPage = Math.Min(Layout.LinesPerPage,
                PaperSizeProvider.PaperSizes.GetValueOrDefault(Layout.PaperSize, Layout.LinesPerPage)),
            TopMarginInLines = Layout.TopMarginInLines,
            BindingMarginChars = Layout.BindingMarginChars
        };

        protected override string Output(string pages) =>
            string.Concat(Enumerable.Repeat(pages, NumberOfCopies));
    }
}
