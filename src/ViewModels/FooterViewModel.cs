/*
 * Keeps a committed footer text and its braille form alongside temporary working copies of both.
 * Initialize copies the committed pair into the working pair. Edits to the working text
 * retranslate it into the working braille, and so does a Grade change in the shared settings.
 * ApplyChanges then commits both working values.
 */
using BraillePrinterApp.Services.Translate;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BraillePrinterApp.ViewModels
{
    public partial class FooterViewModel : ViewModelBase
    {
        [ObservableProperty]
        private string footerText;

        [ObservableProperty]
        private string brailleFooterOutput;

        [ObservableProperty]
        private string tempFooterText;

        [ObservableProperty]
        private string tempBrailleFooterOutput;

        private readonly LanguageSelectionViewModel _languageSelector;
        private readonly SettingsViewModel _appSettings;

        public FooterViewModel(SettingsViewModel appSettings, LanguageSelectionViewModel languageSelector)
        {
            _appSettings = appSettings;
            _languageSelector = languageSelector;

            // Listen to Grade changes
            System.ComponentModel.INotifyPropertyChanged? settings = _appSettings.AppSettings;
            // Only the settings object present at construction is watched; if it is null here,
            // Grade changes never retranslate the footer.
            if (settings != null)
            {
                settings.PropertyChanged += AppSettings_PropertyChanged;
            }
        }

        private void AppSettings_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_appSettings.AppSettings.Grade))
            {
                UpdateBrailleFooterOutput();
            }
        }

        private void UpdateBrailleFooterOutput()
        {
            string textToTranslate = TempFooterText ?? string.Empty;
            // Any value other than exactly "Arabic" maps to "en"; the language is read on each
            // translation, but changing it alone does not retranslate.
            string lang = _languageSelector.SelectedLanguage == "Arabic" ? "ar" : "en";

            // Update braille based on grade
            int grade = _appSettings.AppSettings.Grade;
            // Grades 1 and 2 pick a translator; any other grade, such as 0 or 3, copies the text
            // unchanged into the braille output.
            TempBrailleFooterOutput = grade switch
            {
                1 => GradeOne.Translate(textToTranslate, lang),
                2 => GradeTwo.Translate(textToTranslate, lang),
                _ => textToTranslate
            };
        }

        public void ApplyChanges()
        {
            FooterText = TempFooterText;
            BrailleFooterOutput = TempBrailleFooterOutput;
        }

        public void Initialize()
        {
            TempFooterText = FooterText;
            // This must come after the text copy: setting TempFooterText can fire the change hook
            // and retranslate, and this line then puts the committed braille back over that
            // result.
            TempBrailleFooterOutput = BrailleFooterOutput;
        }

        // Automatically called when TempFooterText changes
        partial void OnTempFooterTextChanged(string value)
        {
            UpdateBrailleFooterOutput();
        }
    }
}
