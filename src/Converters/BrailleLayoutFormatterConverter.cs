using System.Globalization;
using Avalonia.Data.Converters;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services.Formatter;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Converters
{
    /// <summary>
    /// Lays braille out in pages for the screen from the bindings: the braille, the embosser
    /// profile, and the page numbering, header and footer view models. Without a profile layout
    /// the page is 40 cells by 28 lines.
    /// </summary>
    public class BrailleLayoutFormatterConverter : IMultiValueConverter
    {
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
        {
            var braille = values.ElementAtOrDefault(0) as string ?? string.Empty;
            var profile = values.ElementAtOrDefault(1) as EmbosserProfile;
            var layout = profile?.SelectedProfilePaperLayout;
            var header = (values.ElementAtOrDefault(3) as HeaderViewModel)?.BrailleHeaderOutput;
            var footer = (values.ElementAtOrDefault(4) as FooterViewModel)?.BrailleFooterOutput;

            var pages = BrailleDocumentFormatter.FormatDocumentToUI(
                FormatAsciiDocument.ConvertToAsciiBrf(braille)!,
                layout?.CharsPerLine ?? 40,
                layout?.LinesPerPage ?? 28,
                layout?.TopMarginInLines ?? 0,
                layout?.BindingMarginChars ?? 0,
                profile?.DuplexMode ?? false,
                (values.ElementAtOrDefault(2) as PageNumberingViewModel)?.PageNumberingMode ?? 0,
                header == null ? null : FormatAsciiDocument.ConvertToAsciiBrf(header),
                footer == null ? null : FormatAsciiDocument.ConvertToAsciiBrf(footer));

            // Back to braille cells, so the page numbers show as cells too.
            return FormatAsciiDocument.ConvertAsciiToUnicode(pages);
        }
    }
}
