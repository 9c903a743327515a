using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace BraillePrinterApp.Converters
{
    /// <summary>
    /// Checks a radio button when the bound value equals the converter parameter; checking it sets
    /// the value to the parameter.
    /// </summary>
    public class ObjectConverters : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            Equals(value?.ToString(), parameter?.ToString());

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is true ? parameter : BindingOperations.DoNothing;
    }
}
