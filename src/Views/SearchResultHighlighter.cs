/*
 * Paints a yellow background over one fixed document range as AvaloniaEdit draws each line. Offset
 * and length are set once at construction, so marking another match takes a new instance.
 */
using Avalonia.Media;
using AvaloniaEdit.Document;
using AvaloniaEdit.Rendering;

namespace BraillePrinterApp.Views
{
    /// <summary>
    /// Highlights one match, given by its offset and length in the document.
    /// </summary>
    public class SearchResultHighlighter : DocumentColorizingTransformer
    {
        private readonly int _offset;
        private readonly int _length;

        public SearchResultHighlighter(int offset, int length)
        {
            _offset = offset;
            _length = length;
        }

        protected override void ColorizeLine(DocumentLine line)
        {
            // Clips the match to this line. A match at offset 5 with length 10, on a line spanning
            // 8 to 12, paints 8 to 12; a line outside the match gets start not below end and stays
            // unpainted.
            int start = Math.Max(_offset, line.Offset);
            int end = Math.Min(_offset + _length, line.EndOffset);
            if (start < end)
                ChangeLinePart(start, end, element => element.TextRunProperties.SetBackgroundBrush(Brushes.Yellow));
        }
    }
}
