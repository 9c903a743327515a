/*
 * Shows paper layout values in a modal window through a view model and returns the user's choice
 * as a Task<bool>. OK completes it with true. Cancel, or closing the window any other way,
 * completes it with false.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using System.Threading.Tasks;
using BraillePrinterApp.Services.Locale;
using Avalonia.Markup.Xaml;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Views
{
    public partial class PaperLayoutConfirmMessage : Window
    {
        public PaperLayoutConfirmMessage() : this(0, 0, 0, 0)
        {
        }
        /// <summary>
        /// The first result set wins. When the Closed handler runs after OK or Cancel, its
        /// TrySetResult call is ignored.
        /// </summary>
        private System.Threading.Tasks.TaskCompletionSource<bool> _tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();
        public PaperLayoutConfirmMessage(int charPerLine, int linePerPage, int bindingMargin, int topMargin)
        {
            InitializeComponent();
            DataContext = new ViewModels.PaperLayoutConfirmViewModel(charPerLine, linePerPage, bindingMargin, topMargin);
        }
        public Task<bool> ShowDialogAsync(Window owner)
        {
            // Registered before showing, so the title-bar close still completes the awaited task.
            Closed += (s, args) => _tcs.TrySetResult(false);
            ShowDialog(owner);
            return _tcs.Task;
        }

        private void OnOkClick(object? sender, RoutedEventArgs e)
        {
            _tcs.TrySetResult(true);
            Close();
        }

        private void OnCancelClick(object? sender, RoutedEventArgs e)
        {
            _tcs.TrySetResult(false);
            Close();
        }
    }
}
