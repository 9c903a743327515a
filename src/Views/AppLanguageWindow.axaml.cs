/*
 * Lets the user choose the application language: on OK the selected language is written into the
 * bound SettingsViewModel's settings and saved, then a confirmation asks for a restart.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.Services;
using BraillePrinterApp.Services.Locale;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

public partial class AppLanguageWindow : Window
{
    /// <summary>
    /// Requires App.Services to be set and SettingsViewModel registered.
    /// </summary>
    public AppLanguageWindow()
        : this(App.Services!.GetRequiredService<SettingsViewModel>()) { }

    public AppLanguageWindow(SettingsViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private async void OnOkClicked(object? sender, RoutedEventArgs e)
    {
        // A null or empty selection leaves everything unchanged.
        if (DataContext is SettingsViewModel vm && !string.IsNullOrEmpty(vm.SelectedLanguage))
        {
            // The language is saved before the confirmation, so declining keeps the new setting
            // stored without restarting.
            vm.AppSettings.Language = vm.SelectedLanguage;
            SettingsService.Save(vm.AppSettings);

        var message = new ConfirmMessage("ChangeLanguage",
                    "RestartRequired");
                if (await message.ShowDialogAsync(this))
                {
                    // The chosen language becomes the window's dialog result.
                    Close(vm.SelectedLanguage);
                    App.Restart();
                }
        }
    }
}
