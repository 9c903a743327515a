/*
 * Shows a window displaying a success message through its view model, falling back to a fixed
 * default text, and closes itself when the close handler runs.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Views
{
    public partial class SuccessMessage : Window
    {
        /// <summary>
        /// The parameterless constructor passes a default message to the other constructor, so the
        /// view model is created either way.
        /// </summary>
        public SuccessMessage() : this("Operation completed successfully")
        {
        }

        public SuccessMessage(string message)
        {
            InitializeComponent();
            DataContext = new SuccessMessageViewModel(message);
        }

        private void OnCloseClick(object? sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
