using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;
using System.Threading.Tasks;

namespace BraillePrinterApp.Views;

public partial class ConfirmMessage : Window
{
    private TaskCompletionSource<bool> _tcs = new();

    public ConfirmMessage() : this("Are you sure?", "Confirmation"){}
    public ConfirmMessage(string message, string title)
    {
        InitializeComponent();
        DataContext = new ConfirmMessageViewModel(message, title);
    }

    public Task<bool> ShowDialogAsync(Window owner)
    {
        // The task ShowDialog returns is discarded; the awaited result comes from the two button
        // handlers, and closing the window any other way yields false.
        Closed += (s, args) => _tcs.TrySetResult(false);
        ShowDialog(owner);
        return _tcs.Task;
    }

    private void OnOkClick(object sender, RoutedEventArgs e)
    {
        // TrySetResult, not SetResult, so a second click before closing cannot throw.
        _tcs.TrySetResult(true);
        Close();
    }

    private void OnCancelClick(object sender, RoutedEventArgs e)
    {
        _tcs.TrySetResult(false);
        Close();
    }
}
