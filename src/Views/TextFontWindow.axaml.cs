/*
 * Shows a window bound to a SettingsViewModel; saving applies the view model's changes, stores its
 * AppSettings through SettingsService and closes the window.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Services;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

public partial class TextFontWindow : Window
{
    /// <summary>
    /// Resolves the view model from the app's service container; GetRequiredService throws if none
    /// is registered.
    /// </summary>
    public TextFontWindow() : this(App.Services.GetRequiredService<SettingsViewModel>())
    {
    }

    public TextFontWindow(SettingsViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private void OnSave(object sender, RoutedEventArgs e)
    {
        // If DataContext is not a SettingsViewModel, nothing is saved and the window stays open.
        if (DataContext is SettingsViewModel viewModel)
        {
            viewModel.ApplyChanges();
            SettingsService.Save(viewModel.AppSettings);
            Close();
        }
    }
}
