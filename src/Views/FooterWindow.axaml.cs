/*
 * Shows a dialog bound to a FooterViewModel: it initializes the model when built, and on OK
 * applies its changes and closes with that model as the result.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

public partial class FooterWindow : Window
{
    /// <summary>
    /// Resolves the view model from App.Services; GetRequiredService throws if none is registered.
    /// </summary>
    public FooterWindow() : this(App.Services.GetRequiredService<FooterViewModel>())
    {
    }

    public FooterWindow(FooterViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.Initialize();
    }

    private void OnOkClicked(object? sender, RoutedEventArgs e)
    {
        if (DataContext is FooterViewModel viewModel)
        {
            viewModel.ApplyChanges();
            Close(viewModel);
        }
        else
        {
            Close();
        }
    }

    private void OnCancelClicked(object? sender, RoutedEventArgs e)
    {
        // A null result tells the caller nothing was applied.
        Close(null);
    }
}
