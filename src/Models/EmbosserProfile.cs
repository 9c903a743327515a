/*
 * Holds one embosser profile and raises PropertyChanged for its edited values so bound views
 * refresh; Id, Type, EmbosserId, SelectedProfilePaperLayoutId and the layout list raise nothing.
 * IsTwoSided is an unmapped boolean view of the nullable DuplexMode, and setting either one
 * notifies both.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace BraillePrinterApp.Models;

/// <summary>
/// A saved embosser set-up: the model's driver key, where output goes, and its own paper layouts.
/// </summary>
public class EmbosserProfile : INotifyPropertyChanged
{
    private string _name = string.Empty;
    private bool? _duplexMode;
    private OutputType _outputOption;
    private string? _printerNameOrIp;
    private string? _outputFileName;
    private ProfilePaperLayout? _selectedProfilePaperLayout;

    public int Id { get; set; }

    public string Name { get => _name; set => Set(ref _name, value); }

    public string Type { get; set; } = string.Empty;

    public int? EmbosserId { get; set; }

    public OutputType OutputOption { get => _outputOption; set => Set(ref _outputOption, value); }

    public bool? DuplexMode
    {
        get => _duplexMode;
        set
        {
            // Set reports whether the value changed, so IsTwoSided is announced only on a real
            // change; null and false both read as not two-sided.
            if (Set(ref _duplexMode, value))
                OnPropertyChanged(nameof(IsTwoSided));
        }
    }

    public string? PrinterNameOrIp { get => _printerNameOrIp; set => Set(ref _printerNameOrIp, value); }

    public string? OutputFileName { get => _outputFileName; set => Set(ref _outputFileName, value); }

    public int? SelectedProfilePaperLayoutId { get; set; }

    public ProfilePaperLayout? SelectedProfilePaperLayout
    {
        get => _selectedProfilePaperLayout;
        set => Set(ref _selectedProfilePaperLayout, value);
    }

    public List<ProfilePaperLayout> ProfilePaperLayouts { get; set; } = [];

    [NotMapped]
    public bool IsTwoSided
    {
        get => DuplexMode == true;
        // Writing false stores false, not null, so this property cannot put the profile back into
        // the unset state.
        set => DuplexMode = value;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    private bool Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        // An equal value returns early, so assigning the same value raises no event.
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
