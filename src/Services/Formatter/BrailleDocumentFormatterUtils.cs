using BraillePrinterApp.Models;

namespace BraillePrinterApp.Services.Formatter
{
    /// <summary>
    /// The steps of BrailleDocumentFormatter: normalize, break into lines, paginate.
    /// </summary>
    public static class BrailleDocumentFormatterUtils
    {
        /// <summary>
        /// Line breaks become "\n", form feeds become line breaks and trailing white space goes.
        /// </summary>
        public static string NormalizeAsciiBraille(string text)
        {
            return (text ?? string.Empty)
                .Replace("\r\n", "\n")
                .Replace('\r', '\n')
                .Replace('\f', '\n')
                .TrimEnd();
        }

        /// <summary>
        /// Each line of the text is wrapped at spaces so that no line is longer than
        /// charsPerLine; a word longer than a line is cut.
        /// </summary>
        public static List<string> BreakTextIntoLines(string text, int charsPerLine)
        {
            var lines = new List<string>();
            int width = Math.Max(1, charsPerLine);

            foreach (var paragraph in text.Split('\n'))
            {
                var current = string.Empty;
                foreach (var word in paragraph.Split(' '))
                {
                    var rest = word;
                    while (rest.Length > width)
                    {
                        if (current.Length > 0)
                            lines.Add(current);
                        lines.Add(rest[..width]);
                        current = string.Empty;
                        rest = rest[width..];
                    }

                    if (current.Length == 0)
                        current = rest;
                    else if (current.Length + 1 + rest.Length <= width)
                        current += " " + rest;
                    else
                    {
                        lines.Add(current);
                        current = rest;
                    }
                }
                lines.Add(current);
            }
            return lines;
        }

        /// <summary>
        /// Fills pages of layout.LinesPerPage lines: the top margin, the header, the body lines,
        /// the footer, and the page number on its own line at the top (mode 1) or bottom (mode 2).
        /// Lines are indented by the binding margin; in duplex the back pages are bound on the
        /// other side and get no indent.
        /// </summary>
        public static List<string> PaginateLines(
            List<string> lines,
            ProfilePaperLayout layout,
            bool duplex,
            int pageNumberingMode,
            string? header,
            string? footer)
        {
            bool hasHeader = !string.IsNullOrWhiteSpace(header);
            bool hasFooter = !string.IsNullOrWhiteSpace(footer);
            bool numbered = pageNumberingMode == 1 || pageNumberingMode == 2;
            int bodyLines = Math.Max(1, layout.LinesPerPage - layout.TopMarginInLines
                - (hasHeader ? 1 : 0) - (hasFooter ? 1 : 0) - (numbered ? 1 : 0));

            var pages = new List<string>();
            for (int start = 0; start == 0 || start < lines.Count; start += bodyLines)
            {
                int pageNumber = pages.Count + 1;
                var page = new List<string>();
                for (int i = 0; i < layout.TopMarginInLines; i++)
                    page.Add(string.Empty);

                string number = PageNumber(pageNumber).PadLeft(layout.CharsPerLine);
                if (pageNumberingMode == 1)
                    page.Add(number);
                if (hasHeader)
                    page.Add(Center(header!, layout.CharsPerLine));
                page.AddRange(lines.Skip(start).Take(bodyLines));
                // A short last page still has its footer and bottom number on the page's last lines.
                if (hasFooter || pageNumberingMode == 2)
                    page.AddRange(Enumerable.Repeat(string.Empty, Math.Max(0, start + bodyLines - lines.Count)));
                if (hasFooter)
                    page.Add(Center(footer!, layout.CharsPerLine));
                if (pageNumberingMode == 2)
                    page.Add(number);

                var indent = duplex && pageNumber % 2 == 0 ? string.Empty : new string(' ', layout.BindingMarginChars);
                pages.Add(string.Join("\n", page.Select(l => l.Length == 0 ? l : indent + l)));
            }
            return pages;
        }

        // The number sign followed by the digits as the letters a-j, in ASCII braille.
        private static string PageNumber(int number) =>
            "#" + new string(number.ToString().Select(d => d == '0' ? 'J' : (char)('A' + d - '1')).ToArray());

        private static string Center(string text, int width)
        {
            var line = text.Trim();
            if (line.Length > width)
                line = line[..width];
            return new string(' ', (width - line.Length) / 2) + line;
        }
    }
}
