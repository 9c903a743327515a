/*
 * Keeps the settings dialogs' pending choices and the fonts the editor panes draw with, all over
 * one AppSettings object shared with the caller. The constructor seeds language and text font from
 * that object and writes the braille grade and font modes straight onto it. ApplyChanges turns
 * those modes and the pending text font back into stored values, then raises change notices for
 * the three derived font properties. Until ApplyChanges runs, those properties keep showing the
 * stored values, whatever the dialogs hold.
 */
using Avalonia.Media;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BraillePrinterApp.ViewModels
{
    /// <summary>
    /// The settings, fonts and application language dialogs. Their choices reach AppSettings only
    /// through ApplyChanges (the language dialog writes Language itself).
    /// </summary>
    public partial class SettingsViewModel : ObservableObject
    {
        public AppSettings AppSettings { get; }

        /// <summary>
        /// The application language: "System", "Arabic" or "English".
        /// </summary>
        [ObservableProperty]
        private string selectedLanguage;

        /// <summary>
        /// Pending text font; it reaches AppSettings.TextFontFamily only in ApplyChanges.
        /// </summary>
        [ObservableProperty]
        private string selectedFontFamily;

        [ObservableProperty]
        private int selectedFontSize;

        public List<string> AvailableLanguages { get; } = ["System", "Arabic", "English"];
        /// <summary>
        /// These strings must match the ones compared in the constructor and in ApplyChanges; a
        /// mode spelled any other way counts as grade 1.
        /// </summary>
        public List<string> BrailleGradeOptions { get; } = ["Grade1", "Grade2"];
        public List<string> BrailleFontOptions { get; } = ["SimBraille"];
        public List<string> FontFamilies { get; } = ["Arial", "Courier New", "Segoe UI", "Tahoma", "Times New Roman", "Verdana"];
        public List<int> FontSizes { get; } = [12, 14, 16, 18, 20, 24, 28, 32];

        // What the editors' text and braille panes show.
        public FontFamily TextFontFamily => new(AppSettings.TextFontFamily);
        public double TextFontSize => AppSettings.TextFontSize;
        public FontFamily BrailleFontFamily => SettingsService.GetSafeFontFamily(AppSettings.FontFamily);

        public SettingsViewModel(AppSettings appSettings)
        {
            AppSettings = appSettings;
            selectedLanguage = appSettings.Language;
            selectedFontFamily = appSettings.TextFontFamily;
            selectedFontSize = appSettings.TextFontSize;
            // Grade 2 gives "Grade2"; any other number, 0 and 3 included, gives "Grade1".
            AppSettings.BrailleGradeMode = appSettings.Grade == 2 ? "Grade2" : "Grade1";
            AppSettings.BrailleFontMode = appSettings.FontFamily;
        }

        public void ApplyChanges()
        {
            // Reverse of the constructor's mapping: "Grade2" gives 2, and any other mode, null
            // included, gives 1.
            AppSettings.Grade = AppSettings.BrailleGradeMode == "Grade2" ? 2 : 1;
            // A null mode keeps the braille font that is already stored.
            AppSettings.FontFamily = AppSettings.BrailleFontMode ?? AppSettings.FontFamily;
            AppSettings.TextFontFamily = SelectedFontFamily;
            AppSettings.TextFontSize = SelectedFontSize;
            // The derived font properties have no backing field, so bound panes see the new fonts
            // only through these explicit notifications.
            OnPropertyChanged(nameof(TextFontFamily));
            OnPropertyChanged(nameof(TextFontSize));
            OnPropertyChanged(nameof(BrailleFontFamily));
        }
    }
}
