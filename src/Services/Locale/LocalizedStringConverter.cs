/*
 * An Avalonia binding converter that turns a key into a localized string through
 * LocalizedStrings.Get, one way only.
 */
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using System;
using System.Globalization;
using System.Runtime;

namespace BraillePrinterApp.Services.Locale
{
    public class LocalizedStringConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) {
            // The converter parameter wins over the bound value as the key, so a fixed key in
            // markup ignores the bound data.
            string? key = parameter?.ToString() ?? value?.ToString();
            if (key == null) return "";
            return LocalizedStrings.Get(key);
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
