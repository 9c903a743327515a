/*
 * Holds a committed header text and its braille translation next to temporary editing copies. The
 * temporary text drives translation through the generated change hook, and a Grade change in the
 * settings also refreshes the temporary braille. Initialize loads the committed values into the
 * temporary ones, and ApplyChanges copies them back.
 */
using BraillePrinterApp.Services.Translate;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BraillePrinterApp.ViewModels
{
    public partial class HeaderViewModel : ViewModelBase
    {
        [ObservableProperty]
        private string headerText;

        [ObservableProperty]
        private string brailleHeaderOutput;

        [ObservableProperty]
        private string tempHeaderText;

        [ObservableProperty]
        private string tempBrailleHeaderOutput;

        private readonly LanguageSelectionViewModel _languageSelector;
        private readonly SettingsViewModel _appSettings;

        public HeaderViewModel(SettingsViewModel appSettings, LanguageSelectionViewModel languageSelector)
        {
            _appSettings = appSettings;
            _languageSelector = languageSelector;

            // Listen to Grade changes
            System.ComponentModel.INotifyPropertyChanged? settings = _appSettings.AppSettings;
            // If AppSettings is null when this runs, no handler is attached and later Grade
            // changes leave the header braille stale.
            if (settings != null)
            {
                settings.PropertyChanged += AppSettings_PropertyChanged;
            }
        }

        private void AppSettings_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every other settings property change is ignored, since only Grade affects which
            // translator runs.
            if (e.PropertyName == nameof(_appSettings.AppSettings.Grade))
            {
                UpdateBrailleHeaderOutput();
            }
        }

        private void UpdateBrailleHeaderOutput()
        {
            string textToTranslate = TempHeaderText ?? string.Empty;
            // Only the exact string "Arabic" selects "ar"; null or any other language falls back
            // to "en".
            string lang = _languageSelector.SelectedLanguage == "Arabic" ? "ar" : "en";

            // Update braille based on grade
            int grade = _appSettings.AppSettings.Grade;
            // For example, grade 2 with "Arabic" selected calls GradeTwo.Translate(text, "ar"),
            // while an unknown grade leaves the text as typed.
            TempBrailleHeaderOutput = grade switch
            {
                1 => GradeOne.Translate(textToTranslate, lang),
                2 => GradeTwo.Translate(textToTranslate, lang),
                _ => textToTranslate
            };
        }

        public void ApplyChanges()
        {
            HeaderText = TempHeaderText;
            BrailleHeaderOutput = TempBrailleHeaderOutput;
        }

        public void Initialize()
        {
            TempHeaderText = HeaderText;
            // The braille copy has to follow the text copy, because assigning TempHeaderText may
            // retranslate, and the committed braille then overwrites that retranslated value.
            TempBrailleHeaderOutput = BrailleHeaderOutput;
        }

        // Automatically called when TempHeaderText changes
        partial void OnTempHeaderTextChanged(string value)
        {
            UpdateBrailleHeaderOutput();
        }
    }
}
