using BraillePrinterApp.Models;
using BraillePrinterApp.Services.Formatter;

namespace BraillePrinterApp.EmbosserDriver
{
    /// <summary>
    /// What the drivers share: the Unicode braille is turned into ASCII braille pages (lines ended
    /// by CR LF, pages by form feed), of which StartPage..EndPage are kept; each model adds its
    /// setup and the copies.
    /// </summary>
    public abstract class EmbosserDriverBase : IEmbosserDriver
    {
        public ProfilePaperLayout Layout { get; set; } = new();
        public bool Duplex { get; set; }
        public int PageNumberingMode { get; set; }
        public int? StartPage { get; set; }
        public int? EndPage { get; set; }
        public int NumberOfCopies { get; set; } = 1;
        public string brailleContent { get; set; } = string.Empty;
        public string? header { get; set; }
        public string? footer { get; set; }

        public string GetFinalContent()
        {
            var pages = BrailleDocumentFormatter.FormatAsciiBrfDocument(
                FormatAsciiDocument.ConvertToAsciiBrf(brailleContent) ?? string.Empty,
                PageLayout(),
                PageNumberingMode,
                FormatAsciiDocument.ConvertToAsciiBrf(header ?? string.Empty),
                FormatAsciiDocument.ConvertToAsciiBrf(footer ?? string.Empty)).Split('\f');

            // Pages are counted from 1; both ends of the range are kept.
            int first = StartPage ?? 1;
            int last = EndPage ?? pages.Length;
            var kept = pages.Skip(first - 1).Take(last - first + 1)
                .Select(page => string.Concat(page.Split('\n').Select(line => line + "\r\n")) + "\f");
            return Output(string.Concat(kept));
        }

        /// <summary>The layout the pages are formatted with.</summary>
        protected abstract ProfilePaperLayout PageLayout();

        /// <summary>What is sent for the job: the model's setup, the pages and the copies.</summary>
        protected abstract string Output(string pages);
    }
}
