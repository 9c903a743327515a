using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.Data;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

/// <summary>
/// Adds a profile for the chosen embosser model. The dialog result is true once the view model has
/// saved, false on Cancel.
/// </summary>
public partial class EmbosserModelSelectionWindow : Window
{
    private readonly EmbosserModelSelectionViewModel _viewModel;

    public EmbosserModelSelectionWindow()
    {
        InitializeComponent();
        _viewModel = new EmbosserModelSelectionViewModel(App.Services.GetRequiredService<AppDbContext>());
        DataContext = _viewModel;
    }

    private async void OnSaveClicked(object? sender, RoutedEventArgs e)
    {
        await _viewModel.AddEmbosserProfileAsync();
        Close(true);
    }

    private void OnCancelClicked(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }
}
