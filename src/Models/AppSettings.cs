using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace BraillePrinterApp.Models;

/// <summary>
/// The user's settings, kept by SettingsService as appsettings.json. Editors retranslate when
/// "Grade" is raised.
/// </summary>
public class AppSettings : INotifyPropertyChanged
{
    private int _grade = 1;
    private string _fontFamily = "SimBraille";
    private string _language = "System";
    private string _textFontFamily = "Arial";
    private int _textFontSize = 16;

    public int Grade { get => _grade; set => Set(ref _grade, value); }

    public string FontFamily { get => _fontFamily; set => Set(ref _fontFamily, value); }

    public string Language { get => _language; set => Set(ref _language, value); }

    // The editors' text pane font, chosen in the Fonts dialog.
    public string TextFontFamily { get => _textFontFamily; set => Set(ref _textFontFamily, value); }

    public int TextFontSize { get => _textFontSize; set => Set(ref _textFontSize, value); }

    // The settings dialog's choices, put into Grade and FontFamily by SettingsViewModel.ApplyChanges.
    [JsonIgnore]
    public string? BrailleGradeMode { get; set; }

    [JsonIgnore]
    public string? BrailleFontMode { get; set; }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
