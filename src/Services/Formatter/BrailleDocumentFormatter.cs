/*
 * Turns an ASCII braille string into paged text. Both public entry points feed FormatInternal,
 * which normalizes the text, breaks it into lines at the layout's CharsPerLine, paginates the
 * lines and joins the pages. The UI path builds a ProfilePaperLayout from loose numbers and joins
 * pages with a wide rule line. The BRF path takes a ready layout, passes duplex as false and joins
 * pages with form feeds. Nothing is stored between calls.
 */
using System;
using System.Linq;

using BraillePrinterApp.Models;

namespace BraillePrinterApp.Services.Formatter
{
    public class BrailleDocumentFormatter
    {
        private static string BuildPageSeparator(int charsPerLine, int bindingMargin)
        {
            // The rule is 30 cells wider than the text plus the binding margin, but never under
            // 60. For example, 40 chars and a margin of 2 give 72, while 20 and 0 give 50, which
            // is raised to 60.
            int sepWidth = Math.Max(charsPerLine + bindingMargin + 30, 60);
            // The newlines on both sides put the rule on its own line between two pages.
            return "\n" + new string('─', sepWidth) + "\n";
        }
        /// <summary>
        /// Only the four layout fields set below are filled; any other ProfilePaperLayout members
        /// keep their defaults.
        /// </summary>
        public static string FormatDocumentToUI(
            string asciiBraille,
            int charsPerLine,
            int linesPerPage,
            int topMarginLines,
            int bindingMarginChars,
            bool duplex,
            int pageNumberingMode,
            string? header = null,
            string? footer = null)
        {
            // 1. Normalize the input document
            // 2. Break it into lines according to CharsPerLine
            // 3. Paginate lines into pages according to LinesPerPage, top margin, and options

            var layout = new ProfilePaperLayout
            {
                CharsPerLine       = charsPerLine,
                LinesPerPage       = linesPerPage,
                TopMarginInLines   = topMarginLines,
                BindingMarginChars = bindingMarginChars,
            };

            // Use page separator lines for the UI view
            return FormatInternal(
                asciiBraille,
                layout,
                duplex,
                pageNumberingMode,
                header,
                footer,
                UsePageSeparator: true);
        }

        /// <summary>
        /// Used for BRF output. Pagination always runs with duplex false, and pages are split by
        /// form feeds.
        /// </summary>
        public static string FormatAsciiBrfDocument(
            string asciiBraille,
            ProfilePaperLayout layout,
            int pageNumberingMode,
            string? header = null,
            string? footer = null)
        {
            return FormatInternal(
                asciiBraille,
                layout,
                Duplex: false,
                pageNumberingMode,
                header,
                footer,
                UsePageSeparator: false);
        }

        private static string FormatInternal(
            string asciiBraille,
            ProfilePaperLayout layout,
            bool Duplex,
            int pageNumberingMode,
            string? header,
            string? footer,
            bool UsePageSeparator)
        {
            // Each step consumes the one before, so the order is fixed: breaking works on the
            // normalized text, and pagination works on the broken lines.
            var normalized = BrailleDocumentFormatterUtils.NormalizeAsciiBraille(asciiBraille);
            var lines      = BrailleDocumentFormatterUtils.BreakTextIntoLines(normalized, layout.CharsPerLine);
            var pages      = BrailleDocumentFormatterUtils.PaginateLines(lines, layout, Duplex, pageNumberingMode, header, footer);

            var separator  = BuildPageSeparator(layout.CharsPerLine, layout.BindingMarginChars);

            // Join pages with form feed (what some BRF printers expect) or with separator lines for UI.
            var joinWith = UsePageSeparator ? separator : "\f";
            // With a single page no separator appears; with no pages the result is an empty
            // string.
            return string.Join(joinWith, pages);
        }
    }
}
