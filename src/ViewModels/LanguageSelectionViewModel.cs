/*
 * Holds a language choice and a Text-or-Braille choice that a view can bind to and be notified
 * about, and works out a text flow direction from the shared SettingsViewModel. The constructor
 * stores that settings object, and FlowDirection reads it on every get.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia.Media;
using System.Globalization;

namespace BraillePrinterApp.ViewModels
{
    public class LanguageSelectionViewModel : INotifyPropertyChanged
    {
        private readonly SettingsViewModel _appSettings;
        /// <summary>
        /// The defaults equal the first entry of AvailableLanguages and of AvailableType.
        /// </summary>
        private string _selectedLanguage = "Arabic";
        private string _selectedType = "Text";
        public string SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                // The setter has no equality check, so PropertyChanged fires on every assignment,
                // even of the same value.
                _selectedLanguage = value;
                OnPropertyChanged(nameof(SelectedLanguage));
            }
        }

        public string SelectedType
        {
            get => _selectedType;
            set
            {
                _selectedType = value;
                OnPropertyChanged(nameof(SelectedType));
            }
        }

        /// <summary>
        /// The setter does not check that a value is in this list, so any string can be stored.
        /// </summary>
        public List<string> AvailableLanguages { get; } = new List<string>
        {
            "Arabic",
            "English"
        };

        public List<string> AvailableType { get; } = new List<string>
        {
            "Text",
            "Braille"
        };
        public LanguageSelectionViewModel(SettingsViewModel  appSettings)
        {
            _appSettings = appSettings;
        }
        /// <summary>
        /// The result depends on the settings object's language, not on this class's
        /// SelectedLanguage. "Arabic" gives RightToLeft, as does "System" when the current UI
        /// culture is right-to-left. Any other value, such as "English", gives LeftToRight. No
        /// change notification is raised for this property here.
        /// </summary>
        public FlowDirection FlowDirection
        {
            get
            {
                if (_appSettings.SelectedLanguage == "Arabic" || (_appSettings.SelectedLanguage == "System" && CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft))
                {
                    return FlowDirection.RightToLeft;
                }
                return FlowDirection.LeftToRight;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is passed.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
