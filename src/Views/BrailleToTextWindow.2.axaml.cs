using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.ViewModels.FileTypeVM;
using BraillePrinterApp.Services.Locale;
using BraillePrinterApp.Converters;
using Avalonia.Markup.Xaml;

namespace BraillePrinterApp.Views
{
    public partial class BrailleToTextWindow : Window
    {
        public BrailleToTextWindow()
        {
            // Loads the paired XAML; named controls stay null until this has run.
            InitializeComponent();
        }
    }
}
