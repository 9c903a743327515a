/*
 * Keeps a bindable language choice for the open-file setup and derives a flow direction from the
 * shared SettingsViewModel, which the constructor stores.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.IO.Compression;
using System.Collections.Generic;
using System.ComponentModel;
using BraillePrinterApp.Services;
using Avalonia.Media;
using System.Globalization;

namespace BraillePrinterApp.ViewModels
{
    public class OpenFileSetupViewModel : INotifyPropertyChanged
    {
        private readonly SettingsViewModel _appSettings;
        
        /// <summary>
        /// Starts at "Arabic", the first entry of AvailableLanguages. The setter does not check
        /// values against that list.
        /// </summary>
        private string _selectedLanguage = "Arabic";
        public string SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                // The event is raised on every set, whether or not the value changed.
                _selectedLanguage = value;
                OnPropertyChanged(nameof(SelectedLanguage));
            }
        }

        public List<string> AvailableLanguages { get; } = new List<string>
        {
            "Arabic",
            "English"
        };
        
        public OpenFileSetupViewModel(SettingsViewModel  appSettings)
        {
            _appSettings = appSettings;
        }
        /// <summary>
        /// Recomputed on each read from the settings language. "Arabic" gives RightToLeft, and
        /// "System" gives it only when the current UI culture is right-to-left. No PropertyChanged
        /// is raised for this property here.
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
        /// With no argument, CallerMemberName supplies the calling member's name.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
