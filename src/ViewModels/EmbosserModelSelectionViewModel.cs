/*
 * Collects the choices for a new embosser profile and stores it with copies of the chosen
 * embosser's paper layouts. The constructor starts loading embossers and installed printers
 * without awaiting them. Choosing an embosser fills in a default profile name unless the user has
 * typed their own. AddEmbosserProfileAsync saves in three steps, because the layouts need the new
 * profile's id and the profile needs a layout id.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using BraillePrinterApp.Data;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;

using Microsoft.EntityFrameworkCore;

namespace BraillePrinterApp.ViewModels;

public class EmbosserModelSelectionViewModel : INotifyPropertyChanged
{
    private readonly AppDbContext _db;
    /// <summary>
    /// Only the embosser, name and output type are checked. The printer or file value is not
    /// required here.
    /// </summary>
    public bool CanSave => SelectedEmbosser != null && EmbosserProfileName != string.Empty &&
                           SelectedOutput != OutputType.None;
    public ObservableCollection<Embosser> AvailableEmbossers { get; set; } = [];
    public ObservableCollection<string> InstalledPrinters { get; set; } = [];

    public EmbosserModelSelectionViewModel(AppDbContext db)
    {
        _db = db;
        // Neither load is awaited, so the constructor returns before the collections are filled.
        // The bound ObservableCollections update the view as the items arrive.
        LoadEmbossersAsync();
        LoadInstalledPrintersAsync();
    }

    private async Task LoadEmbossersAsync()
    {
        var list = await _db.Embossers.Include(e => e.PaperLayouts).ToListAsync();
        foreach (var emb in list)
        {
            AvailableEmbossers.Add(emb);
        }
    }

    private async Task LoadInstalledPrintersAsync()
    {
        var printerService = new InstalledPrinters();
        var printers = await printerService.GetInstalledPrintersAsync();

        foreach (var printer in printers)
        {
            InstalledPrinters.Add(printer);
        }

        // The first installed printer is preselected, or none if the list is empty.
        if (InstalledPrinters.Count > 0)
        {
            SelectedPrinter = InstalledPrinters[0];
        }
        else
        {
            SelectedPrinter = null;
        }
    }

    private string? _embosserProfileName;
    public string? EmbosserProfileName
    {
        get => _embosserProfileName;
        set
        {
            if (SetProperty(ref _embosserProfileName, value))
            {
                OnPropertyChanged(nameof(CanSave));
            }
        }
    }

    private Embosser? _selectedEmbosser;
    public Embosser? SelectedEmbosser
    {
        get => _selectedEmbosser;
        set
        {
            // The old selection is captured before SetProperty overwrites it, so its name can be
            // compared below.
            var previous = _selectedEmbosser;
            if (SetProperty(ref _selectedEmbosser, value))
            {
                // Update the name based on the new selection
                if (value != null)
                {
                    // Only set default name if user hasn't modified it
                    if (string.IsNullOrWhiteSpace(EmbosserProfileName) || EmbosserProfileName == previous?.Name)
                    {
                        // Example: if the name is "Alpha", equal to the previous embosser's name,
                        // choosing "Beta" sets the name to "Beta". A name the user typed, such as
                        // "Office", is kept.
                        EmbosserProfileName = value.Name;
                    }
                }
            }
            // This is raised even when the selection did not change.
            OnPropertyChanged(nameof(CanSave));
        }
    }

    private string? _selectedPrinter;
    public string? SelectedPrinter
    {
        get => _selectedPrinter;
        set => SetProperty(ref _selectedPrinter, value);
    }

    /// <summary>
    /// This default file name is used when the file output is chosen without being edited.
    /// </summary>
    private string? _outputFileName = "output";
    public string? OutputFileName
    {
        get => _outputFileName;
        set => SetProperty(ref _outputFileName, value);
    }

    private OutputType _selectedOutput;
    public OutputType SelectedOutput
    {
        get => _selectedOutput;
        set
        {
            if (SetProperty(ref _selectedOutput, value))
            {
                OnPropertyChanged(nameof(IsPrinterSelected));
                OnPropertyChanged(nameof(IsFileSelected));
                OnPropertyChanged(nameof(CanSave));
            }
        }
    }

    public bool IsPrinterSelected
    {
        get => SelectedOutput == OutputType.Printer;
        set
        {
            // Only true has an effect; the matching notifications come from the SelectedOutput
            // setter.
            if (value)
            {
                SelectedOutput = OutputType.Printer;
            }
        }
    }

    public bool IsFileSelected
    {
        get => SelectedOutput == OutputType.File;
        set
        {
            if (value)
            {
                SelectedOutput = OutputType.File;
            }
        }
    }

    /// <summary>
    /// Returns without saving if no embosser is selected or the embosser has no layouts. Otherwise
    /// each new profile starts with duplex off.
    /// </summary>
    public async Task AddEmbosserProfileAsync()
    {
        if (SelectedEmbosser == null || SelectedEmbosser.PaperLayouts.Count == 0)
            return;

        var profile = new EmbosserProfile
        {
            Name = EmbosserProfileName ?? SelectedEmbosser.Name,
            EmbosserId = SelectedEmbosser.Id,
            Type = SelectedEmbosser.Type,
            OutputOption = SelectedOutput,
            DuplexMode = false,
            PrinterNameOrIp = SelectedOutput == OutputType.Printer ? SelectedPrinter : null,
            OutputFileName = SelectedOutput == OutputType.File ? OutputFileName : null
        };

        _db.EmbosserProfiles.Add(profile);
        // This first save gives the profile the database id that the layout copies reference.
        await _db.SaveChangesAsync();

        var clonedLayouts = SelectedEmbosser.PaperLayouts
            .Select(pl => new ProfilePaperLayout
            {
                PaperSize = pl.PaperSize,
                CharsPerLine = pl.CharsPerLine,
                LinesPerPage = pl.LinesPerPage,
                MaxCharsPerLine = pl.MaxCharsPerLine,
                MaxLinesPerPage = pl.MaxLinesPerPage,
                BindingMarginChars = pl.BindingMarginChars,
                TopMarginInLines = pl.TopMarginInLines,
                EmbosserProfileId = profile.Id
            })
            .ToList();

        _db.ProfilePaperLayouts.AddRange(clonedLayouts);
        // After this save the copied layouts have ids, so the first one can be marked as selected.
        await _db.SaveChangesAsync();

        profile.ProfilePaperLayouts = clonedLayouts;
        profile.SelectedProfilePaperLayoutId = clonedLayouts.FirstOrDefault()?.Id;

        _db.EmbosserProfiles.Update(profile);
        await _db.SaveChangesAsync();
    }

    /* -------------------- INotifyPropertyChanged -------------------- */

    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        // Uses the type's default equality. It returns true and raises the event only when the
        // stored value actually changes.
        if (!EqualityComparer<T>.Default.Equals(field, value))
        {
            field = value;
            OnPropertyChanged(name);
            return true;
        }
        return false;
    }

    protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    public event PropertyChangedEventHandler? PropertyChanged;
}
