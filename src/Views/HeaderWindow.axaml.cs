/*
 * Dialog editing header settings through a view model from the app's service container; OK applies
 * changes and returns that view model as the dialog result, while Cancel returns null.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

public partial class HeaderWindow : Window
{
    public HeaderWindow() : this(App.Services.GetRequiredService<HeaderViewModel>())
    {
    }

    public HeaderWindow(HeaderViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.Initialize();
    }

    private void OnOkClicked(object? sender, RoutedEventArgs e)
    {
        if (DataContext is HeaderViewModel viewModel)
        {
            viewModel.ApplyChanges();
            // Changes are applied before closing, so the caller receives the updated view model.
            Close(viewModel);
        }
        else
        {
            Close();
        }
    }

    private void OnCancelClicked(object? sender, RoutedEventArgs e)
    {
        Close(null);
    }
}
