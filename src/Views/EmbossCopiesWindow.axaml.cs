using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Views
{
    public partial class EmbossCopiesWindow : Window
    {
        public EmbossCopiesWindow()
        {
            InitializeComponent();
            DataContext = new EmbossCopiesViewModel();
        }

        private void OnOkClicked(object sender, RoutedEventArgs e)
        {
            if (DataContext is EmbossCopiesViewModel vm)
            {
                // Copy counts below one fall back to one, so the caller never receives zero
                // copies. A range typed in and then left for All pages is not sent.
                var result = new EmbossCopiesResult
                {
                    StartPage = vm.PrintPageRange ? vm.StartPage : null,
                    EndPage = vm.PrintPageRange ? vm.EndPage : null,
                    NumberOfCopies = vm.NumberOfCopies > 0 ? vm.NumberOfCopies : 1
                };
                Close(result);
            }
        }

        private void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            // A null result tells the caller the dialog was cancelled.
            Close(null);
        }
    }
}
