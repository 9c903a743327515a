using CommunityToolkit.Mvvm.ComponentModel;

namespace BraillePrinterApp.ViewModels
{
    /// <summary>
    /// Data context of the find and replace windows, whose bindings only localize their labels.
    /// </summary>
    public class SearchReplaceViewModel : ObservableObject
    {
        private readonly SettingsViewModel _appSettings;

        public SearchReplaceViewModel(SettingsViewModel appSettings)
        {
            _appSettings = appSettings;
        }
    }
}
