using BraillePrinterApp.Models;

namespace BraillePrinterApp.EmbosserDriver
{
    /// <summary>
    /// Index embossers take the job's settings in an ESC D sequence before the pages: top margin,
    /// binding margin, copies (the embosser makes them), single or double sided, the text area
    /// (V4/V5 firmware) or the sheet (V3 firmware), and no page number of its own.
    /// </summary>
    public abstract class IndexDriver : EmbosserDriverBase
    {
        // Sheet width and length in millimetres for V3 firmware, by the paper sizes those models
        // take (Data/Embossers.json); the embosser must be set to lengths in millimetres.
        private static readonly Dictionary<string, (int Width, int Length)> SheetSizes = new()
        {
            { "A4", (210, 297) },
            { "Letter (8.5 by 11 inches)", (216, 279) },
            { "11.5 by 11 inches", (292, 279) }
        };

        protected virtual bool V3Firmware => false;

        // The embosser places the margins, on the right side of back pages too, so the pages
        // carry none.
        protected override ProfilePaperLayout PageLayout() => new()
        {
            PaperSize = Layout.PaperSize,
            CharsPerLine = Layout.CharsPerLine,
            LinesPerPage = Layout.LinesPerPage
        };

        protected override string Output(string pages)
        {
            var sheet = V3Firmware
                ? $"PW{SheetSizes[Layout.PaperSize].Width},PL{SheetSizes[Layout.PaperSize].Length}"
                : $"CH{Layout.CharsPerLine},LP{Layout.LinesPerPage}";
            return $"\u001bDTM{Layout.TopMarginInLines},BI{Layout.BindingMarginChars},MC{NumberOfCopies}," +
                   $"DP{(Duplex ? 2 : 1)},{sheet},PN0;" + pages;
        }
    }

    public class IndexEverestDriver : IndexDriver
    {
    }

    public class BrailleBoxDriver : IndexDriver
    {
    }

    public class Index4WavesDriver : IndexDriver
    {
    }

    public class IndexEverestV3Driver : IndexDriver
    {
        protected override bool V3Firmware => true;
    }

    public class Index4x4Pro : IndexDriver
    {
        protected override bool V3Firmware => true;
    }
}
