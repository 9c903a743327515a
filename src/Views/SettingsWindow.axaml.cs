/*
 * Avalonia settings window bound to a SettingsViewModel; saving applies the edits, persists the
 * settings and closes.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using BraillePrinterApp.Services;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

public partial class SettingsWindow : Window
{
    /// <summary>
    /// Resolves the view model from the app's service container; GetRequiredService throws if none
    /// is registered.
    /// </summary>
    public SettingsWindow() : this(App.Services.GetRequiredService<SettingsViewModel>())
    {
    }

    public SettingsWindow(SettingsViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private void OnSaveSettings(object? sender, RoutedEventArgs e)
    {
        // If DataContext holds anything else, nothing is saved and the window stays open.
        if (DataContext is SettingsViewModel vm)
        {
            vm.ApplyChanges();
            // Save runs after ApplyChanges, so whatever ApplyChanges writes to AppSettings is what
            // gets persisted.
            SettingsService.Save(vm.AppSettings);
            Close();
        }
    }
}
