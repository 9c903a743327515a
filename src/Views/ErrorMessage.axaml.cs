/*
 * Avalonia window that displays the given error text through an ErrorMessageViewModel and closes
 * itself from its click handler.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Services.Locale;

namespace BraillePrinterApp.Views
{
    public partial class ErrorMessage : Window
    {
        public ErrorMessage() : this("Unknown Error")
        {
        }

        public ErrorMessage(string message)
        {
            InitializeComponent();
            // Assigned after InitializeComponent loads the XAML, so the markup's bindings resolve
            // against this view model.
            DataContext = new ErrorMessageViewModel(message);
        }

        private void OnCloseClick(object sender, RoutedEventArgs e) => Close();
    }
}
