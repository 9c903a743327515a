/*
 * Dialog that builds an OpenFileSetupViewModel from the app settings, then closes with that view
 * model as its result on OK, or with null on cancel.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views
{
    public partial class OpenFileSetupWindow : Window
    {
        /// <summary>
        /// Resolves the settings from App.Services, so the container must be set up before this
        /// window is created.
        /// </summary>
        public OpenFileSetupWindow() : this(App.Services.GetRequiredService<SettingsViewModel>())
        {
        }

        public OpenFileSetupWindow(SettingsViewModel appSettings)
        {
            InitializeComponent();
            DataContext = new OpenFileSetupViewModel(appSettings);
        }

        private void OnOkClicked(object? sender, RoutedEventArgs? e)
        {
            // With no language chosen, OK leaves the window open.
            if (DataContext is OpenFileSetupViewModel vm && !string.IsNullOrEmpty(vm.SelectedLanguage))
            {
                Close(vm);
            }
        }

        private void OnCancelClicked(object? sender, RoutedEventArgs? e)
        {
            Close(null); // return null if user cancels
        }
    }
}
