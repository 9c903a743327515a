/*
 * Gives the main window the shared language selector, settings and embosser setup, and mirrors the
 * setup's selected profile as SelectedEmbosserProfile. A write goes through to the setup and
 * raises a change only when the profile differs. Changes made elsewhere reach the window because
 * the handler attached during construction re-raises the notice whenever the setup reports
 * SelectedProfile.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace BraillePrinterApp.ViewModels;

public class MainWindowViewModel : ObservableObject
{
    private readonly LanguageSelectionViewModel _languageSelector;
    private readonly SettingsViewModel _appSettings;
    private readonly SetupEmbosserViewModel _setupEmbosser;

    public LanguageSelectionViewModel LanguageSelector => _languageSelector;

    public SettingsViewModel AppSettingsViewModel => _appSettings;

    public Models.EmbosserProfile? SelectedEmbosserProfile
    {
        get => _setupEmbosser.SelectedProfile;
        set
        {
            if (_setupEmbosser.SelectedProfile != value)
            {
                _setupEmbosser.SelectedProfile = value;
                OnPropertyChanged(nameof(SelectedEmbosserProfile));
            }
        }
    }

    /// <summary>
    /// The setup's change notices start reaching this view model as soon as construction finishes.
    /// </summary>
    public MainWindowViewModel(
        LanguageSelectionViewModel languageSelector,
        SettingsViewModel appSettings,
        SetupEmbosserViewModel setupEmbosser)
    {
        _languageSelector = languageSelector;
        _appSettings = appSettings;
        _setupEmbosser = setupEmbosser;

        SubscribeToChanges();
    }

    private void SubscribeToChanges()
    {
        _setupEmbosser.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(SetupEmbosserViewModel.SelectedProfile))
            {
                // The setup already holds the new profile, so the setter's equality check would
                // skip the event; it is raised here directly.
                OnPropertyChanged(nameof(SelectedEmbosserProfile));
            }
        };
    }
}
