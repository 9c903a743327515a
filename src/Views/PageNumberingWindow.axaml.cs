/*
 * Avalonia window that shows a page-numbering view model and closes with a true dialog result on
 * save.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

public partial class PageNumberingWindow : Window
{
    /// <summary>
    /// Takes the view model from the app-wide service provider; GetRequiredService throws if none
    /// is registered.
    /// </summary>
    public PageNumberingWindow()
        : this(App.Services.GetRequiredService<PageNumberingViewModel>())
    {
    }

    public PageNumberingWindow(PageNumberingViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private void OnSave(object? sender, RoutedEventArgs e)
    {
        // If DataContext has been replaced by another type, saving leaves the window open.
        if (DataContext is PageNumberingViewModel)
        {
            // The true value becomes the result of a caller's awaited ShowDialog.
            Close(true);
        }
    }
}
