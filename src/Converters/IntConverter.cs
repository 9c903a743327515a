using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace BraillePrinterApp.Converters
{
    /// <summary>
    /// Shows a number in a text box; text that is not a whole number leaves the value unchanged.
    /// </summary>
    public class IntConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value?.ToString();

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            int.TryParse(value as string, NumberStyles.None, CultureInfo.InvariantCulture, out var number) ? number : BindingOperations.DoNothing;
    }
}
