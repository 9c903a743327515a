using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.Data;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

/// <summary>
/// Edits the profile with the given Id. The dialog result is true once the view model has saved,
/// false on Cancel; a failed save leaves the window open.
/// </summary>
public partial class EditEmbosserModelWindow : Window
{
    private readonly EditEmbosserModelViewModel _viewModel;

    /// <summary>
    /// For the XAML loader, which needs a parameterless constructor; the window is opened with a
    /// profile Id.
    /// </summary>
    public EditEmbosserModelWindow()
    {
        InitializeComponent();
    }

    public EditEmbosserModelWindow(int profileId) : this()
    {
        _viewModel = new EditEmbosserModelViewModel(App.Services.GetRequiredService<AppDbContext>(), profileId);
        DataContext = _viewModel;

        // A constructor can't await; the form fills in when the profile has loaded.
        _ = _viewModel.InitializeAsync();
    }

    private async void OnSaveClicked(object? sender, RoutedEventArgs e)
    {
        if (await _viewModel.UpdateEmbosserProfileAsync())
            Close(true);
    }

    private void OnCancelClicked(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }
}
