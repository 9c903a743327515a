using System.Globalization;
using Avalonia.Data.Converters;

namespace BraillePrinterApp.Converters
{
    /// <summary>
    /// Window title from the localized caption and the open file's name, when there is one.
    /// </summary>
    public class CombineTitleConverter : IMultiValueConverter
    {
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
        {
            var caption = values.Count > 0 ? values[0] as string : null;
            var fileName = values.Count > 1 ? values[1] as string : null;
            return string.IsNullOrEmpty(fileName) ? caption : $"{caption} - {fileName}";
        }
    }
}
