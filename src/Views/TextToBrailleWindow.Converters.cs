using Avalonia.Controls;
using BraillePrinterApp.Converters;
using BraillePrinterApp.Services.Locale;

namespace BraillePrinterApp.Views;

/// <inheritdoc />
public partial class TextToBrailleWindow : Window
{
    /// <summary>
    /// Adds the converters used by the window's layout to its resources.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();

        // Each key must match the resource name the layout refers to; renaming one here breaks
        // that lookup.
        Resources["LocalizedStringConverter"] = new LocalizedStringConverter();
        Resources["BrailleLayoutFormatterConverter"] = new BrailleLayoutFormatterConverter();
        Resources["CombineTitleConverter"] = new CombineTitleConverter();
    }
}
