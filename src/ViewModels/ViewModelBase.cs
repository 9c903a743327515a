/*
 * Base for observable view models that also exposes shared static instances built from
 * SettingsService.Current. Static initializers run in textual order, so each view model is created
 * after the ones passed to it. Moving a line above its dependencies would pass null.
 */
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BraillePrinterApp.ViewModels
{
    public class ViewModelBase : ObservableObject
    {
        public static AppSettings AppSettings { get; } = SettingsService.Current;
        public static SettingsViewModel SettingsViewModel { get; } = new SettingsViewModel(AppSettings);
        public static LanguageSelectionViewModel LanguageSelectionViewModel { get; } = new(SettingsViewModel);
        public static HeaderViewModel HeaderViewModel { get; } = new(SettingsViewModel, LanguageSelectionViewModel);
        public static FooterViewModel FooterViewModel { get; } = new(SettingsViewModel, LanguageSelectionViewModel);
    }
}
