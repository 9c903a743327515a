/*
 * Turns braille strings into readable text for an editing screen, using the grade from the shared
 * settings and the language chosen in the language selector. Assigning BrailleToTranslate
 * translates at once through the toolkit-generated change hook and stores the result in Text.
 * OnPreviewClick translates BrailleOutputEdit only when called and returns both strings together.
 * Both paths read grade and language at the moment they run, so later setting changes do not
 * retranslate text already produced.
 */
using Avalonia.Media;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services.Translate.BrailleToText;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace BraillePrinterApp.ViewModels
{
    public partial class EditBrailleViewModel(
    SettingsViewModel appSettings,
    LanguageSelectionViewModel languageSelector
    ) : ObservableObject
    {
        [ObservableProperty]
        private string? text;

        [ObservableProperty]
        private string? brailleToTranslate;

        [ObservableProperty]
        private string? brailleOutputEdit;

        [ObservableProperty]
        private int? charPerLine;

        private readonly SettingsViewModel _appSettings = appSettings;
        private readonly LanguageSelectionViewModel _languageSelector = languageSelector;

        // Converts BrailleToTranslate -> readable text according to grade + language
        partial void OnBrailleToTranslateChanged(string? value)
        {
            // Null and empty input both clear Text to an empty string rather than calling a
            // translator.
            if (string.IsNullOrEmpty(value))
            {
                Text = string.Empty;
                return;
            }

            // resolve language code to send to translators: "ar" | "en"
            var langCode = (_languageSelector.SelectedLanguage ?? "English") == "Arabic" ? "ar" : "en";

            string translated;
            switch (_appSettings.AppSettings.Grade)
            {
                case 1:
                    translated = GradeOneBr.Translate(value, langCode);
                    break;
                case 2:
                    translated = GradeTwoBr.Translate(value, langCode);
                    break;
                // Any grade other than 1 or 2, such as 0 or 3, leaves the braille untranslated, so
                // the raw input is shown as text.
                default:
                    translated = value;
                    break;
            }

            Text = translated;
        }

        // Converts BrailleOutputEdit -> readable text according to grade + language
        public BrailleEditResult OnPreviewClick()
        {
            // An empty edit returns empty strings in both fields rather than null.
            if (string.IsNullOrEmpty(BrailleOutputEdit))
            {
                return new BrailleEditResult
                {
                    BrailleOutput = string.Empty,
                    TranslatedText = string.Empty
                };
            }

            // A null selection counts as English, and any language other than exactly "Arabic"
            // maps to "en".
            var langCode = (_languageSelector.SelectedLanguage ?? "English") == "Arabic" ? "ar" : "en";

            string translated;
            switch (_appSettings.AppSettings.Grade)
            {
                case 1:
                    translated = GradeOneBr.Translate(BrailleOutputEdit, langCode);
                    break;
                case 2:
                    translated = GradeTwoBr.Translate(BrailleOutputEdit, langCode);
                    break;
                default:
                    translated = BrailleOutputEdit;
                    break;
            }

            return new BrailleEditResult
            {
                BrailleOutput = BrailleOutputEdit,
                TranslatedText = translated
            };
        }

        /// <summary>
        /// Recomputed on every read: only the exact value "Arabic" gives right-to-left, and a null
        /// selection gives left-to-right.
        /// </summary>
        public FlowDirection InputFlowDirection =>
            _languageSelector.SelectedLanguage == "Arabic" ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
    }
}
