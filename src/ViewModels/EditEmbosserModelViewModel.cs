/*
 * Loads one stored embosser profile by id, exposes its fields as bindable properties and writes
 * the edits back to the database. InitializeAsync loads the embosser list and the installed
 * printers together, and only then loads the profile. Assigning EmbosserProfile copies the profile
 * into the editable properties through LoadProfileData, which looks up SelectedEmbosser in
 * AvailableEmbossers. UpdateEmbosserProfileAsync writes those properties to the stored row and
 * replaces its paper layouts with copies of the selected embosser's layouts. It then reloads the
 * profile, so the properties match what was saved. Failures are written to the console and do not
 * propagate.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using BraillePrinterApp.Data;
using BraillePrinterApp.Models;

using Microsoft.EntityFrameworkCore;

namespace BraillePrinterApp.ViewModels;

public class EditEmbosserModelViewModel : INotifyPropertyChanged
{
    private readonly AppDbContext _db;
    /// <summary>
    /// Id of the profile being edited. It is fixed at construction and used by both the load and
    /// the update queries.
    /// </summary>
    private int _id;
    private BraillePrinterApp.Models.EmbosserProfile? _embosserProfile;
    private BraillePrinterApp.Models.Embosser? _selectedEmbosser;
    private int? _embosserId;
    private string? _embosserProfileName;
    private OutputType _selectedOutput;
    private string? _selectedPrinter;
    private string? _outputFileName;
    private bool _duplexMode;
    /// <summary>
    /// The setter always runs LoadProfileData, including for null. A null profile returns early and
    /// leaves the previously copied values in place.
    /// </summary>
    public BraillePrinterApp.Models.EmbosserProfile? EmbosserProfile
    {
        get => _embosserProfile;
        set
        {
            _embosserProfile = value;
            OnPropertyChanged(nameof(EmbosserProfile));
            LoadProfileData();
        }
    }

    public BraillePrinterApp.Models.Embosser? SelectedEmbosser
    {
        get => _selectedEmbosser;
        set
        {
            _selectedEmbosser = value;
            OnPropertyChanged(nameof(SelectedEmbosser));
        }
    }

    public int? EmbosserId
    {
        get => _embosserId;
        set
        {
            _embosserId = value;
            OnPropertyChanged(nameof(EmbosserId));
        }
    }

    public string? EmbosserProfileName
    {
        get => _embosserProfileName;
        set
        {
            _embosserProfileName = value;
            OnPropertyChanged(nameof(EmbosserProfileName));
            OnPropertyChanged(nameof(CanSave));
        }
    }

    public OutputType SelectedOutput
    {
        get => _selectedOutput;
        set
        {
            _selectedOutput = value;
            OnPropertyChanged(nameof(SelectedOutput));
            OnPropertyChanged(nameof(IsPrinterSelected));
            OnPropertyChanged(nameof(IsFileSelected));
            OnPropertyChanged(nameof(CanSave));
        }
    }

    public string? SelectedPrinter
    {
        get => _selectedPrinter;
        set
        {
            _selectedPrinter = value;
            OnPropertyChanged(nameof(SelectedPrinter));
            OnPropertyChanged(nameof(CanSave));
        }
    }

    public string? OutputFileName
    {
        get => _outputFileName;
        set
        {
            _outputFileName = value;
            OnPropertyChanged(nameof(OutputFileName));
            OnPropertyChanged(nameof(CanSave));
        }
    }

    public bool DuplexMode
    {
        get => _duplexMode;
        set
        {
            _duplexMode = value;
            OnPropertyChanged(nameof(DuplexMode));
        }
    }

    public ObservableCollection<Embosser> AvailableEmbossers { get; set; } = [];
    public ObservableCollection<string> InstalledPrinters { get; set; } = [];

    /// <summary>
    /// Setting true switches the output to Printer and clears the file name. Setting false changes
    /// nothing except raising notifications, so only the option being turned on has any effect.
    /// </summary>
    public bool IsPrinterSelected
    {
        get => SelectedOutput == OutputType.Printer;
        set
        {
            if (value)
            {
                SelectedOutput = OutputType.Printer;
                OutputFileName = null;
            }
            OnPropertyChanged(nameof(IsPrinterSelected));
            OnPropertyChanged(nameof(IsFileSelected));
            OnPropertyChanged(nameof(CanSave));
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
                SelectedPrinter = null;
            }
            OnPropertyChanged(nameof(IsFileSelected));
            OnPropertyChanged(nameof(IsPrinterSelected));
            OnPropertyChanged(nameof(CanSave));
        }
    }

    /// <summary>
    /// Example: an embosser is chosen, the name is "A" and the output is Printer, but
    /// SelectedPrinter is "  ". The whitespace check then yields false. The printer or file value
    /// checked depends only on the current SelectedOutput.
    /// </summary>
    public bool CanSave =>
        SelectedEmbosser != null &&
        !string.IsNullOrWhiteSpace(EmbosserProfileName) &&
        ((SelectedOutput == OutputType.Printer && !string.IsNullOrWhiteSpace(SelectedPrinter)) ||
         (SelectedOutput == OutputType.File && !string.IsNullOrWhiteSpace(OutputFileName)));

    /// <summary>
    /// Nothing is loaded here; the view must await InitializeAsync before the properties hold any
    /// profile data.
    /// </summary>
    public EditEmbosserModelViewModel(AppDbContext db, int editedProfileId)
    {
        _db = db;
        _id = editedProfileId;
    }

    public async Task InitializeAsync()
    {
        // The two loads run concurrently. Only LoadEmbossersAsync queries the context.
        await Task.WhenAll(
            LoadEmbossersAsync(),
            LoadInstalledPrintersAsync());

        // The profile must load after the embossers, because LoadProfileData resolves
        // SelectedEmbosser from AvailableEmbossers. Loading it earlier would leave
        // SelectedEmbosser null.
        await LoadProfile();
    }

    private async Task LoadEmbossersAsync()
    {
        var embossers = await _db.Embossers
            .Include(e => e.PaperLayouts)
            .ToListAsync();

        AvailableEmbossers.Clear();
        foreach (var embosser in embossers)
        {
            AvailableEmbossers.Add(embosser);
        }
    }

    private async Task LoadInstalledPrintersAsync()
    {
        var printerService = new Services.InstalledPrinters();
        var printers = await printerService.GetInstalledPrintersAsync();

        InstalledPrinters.Clear();
        foreach (var printer in printers)
        {
            InstalledPrinters.Add(printer);
        }
    }

    private async Task LoadProfile()
    {
        try
        {
            // FirstOrDefaultAsync yields null for an unknown id. That null passes through the
            // EmbosserProfile setter without changing any edited values.
            var profile = await _db.EmbosserProfiles
                .Include(p => p.ProfilePaperLayouts)
                .Include(p => p.SelectedProfilePaperLayout)
                .FirstOrDefaultAsync(p => p.Id == _id);

            EmbosserProfile = profile;
        }
        catch (Exception ex)
        {
            // The exception is swallowed, so callers of InitializeAsync are not told that the load
            // failed.
            Console.WriteLine($"Error loading profile: {ex.Message}");
        }
    }

    private void LoadProfileData()
    {
        if (EmbosserProfile == null)
            return;

        EmbosserProfileName = EmbosserProfile.Name;
        EmbosserId = EmbosserProfile.EmbosserId;
        SelectedOutput = EmbosserProfile.OutputOption;
        // A stored null duplex setting is shown as off.
        DuplexMode = EmbosserProfile.DuplexMode ?? false;

        // For an output option that is neither Printer nor File, both SelectedPrinter and
        // OutputFileName keep whatever they held before.
        if (EmbosserProfile.OutputOption == OutputType.Printer)
        {
            SelectedPrinter = EmbosserProfile.PrinterNameOrIp;
            OutputFileName = null;
        }
        else if (EmbosserProfile.OutputOption == OutputType.File)
        {
            OutputFileName = EmbosserProfile.OutputFileName;
            SelectedPrinter = null;
        }

        // This is null when no loaded embosser has the profile's EmbosserId, which in turn makes
        // CanSave false.
        SelectedEmbosser = AvailableEmbossers
            .FirstOrDefault(e => e.Id == EmbosserProfile.EmbosserId);

        // IsPrinterSelected, IsFileSelected and CanSave are raised again after every field has
        // been assigned. The earlier setters raised them while the values were only partly set.
        OnPropertyChanged(nameof(IsPrinterSelected));
        OnPropertyChanged(nameof(IsFileSelected));
        OnPropertyChanged(nameof(CanSave));
    }

    /// <summary>
    /// Returns true only after all three saves and the reload succeed. It returns false when
    /// nothing is selected, when the embosser has no layouts, when the row is gone, or when an
    /// exception occurs.
    /// </summary>
    public async Task<bool> UpdateEmbosserProfileAsync()
    {
        try
        {
            if (EmbosserProfile == null || SelectedEmbosser == null ||
                SelectedEmbosser.PaperLayouts.Count == 0)
                return false;

            var profileToUpdate = await _db.EmbosserProfiles
                .Include(p => p.ProfilePaperLayouts)
                .FirstOrDefaultAsync(p => p.Id == _id);

            if (profileToUpdate == null)
                return false;

            // The embosser name is used only when the profile name is null; a name of only
            // whitespace is stored as it is.
            profileToUpdate.Name = EmbosserProfileName ?? SelectedEmbosser.Name;
            profileToUpdate.EmbosserId = SelectedEmbosser.Id;
            profileToUpdate.Type = SelectedEmbosser.Type;
            profileToUpdate.OutputOption = SelectedOutput;
            profileToUpdate.DuplexMode = DuplexMode;
            // Only the target matching the output option is kept, and the other one is cleared in
            // storage.
            profileToUpdate.PrinterNameOrIp = SelectedOutput == OutputType.Printer ?
                SelectedPrinter : null;
            profileToUpdate.OutputFileName = SelectedOutput == OutputType.File ?
                OutputFileName : null;

            if (profileToUpdate.ProfilePaperLayouts.Any())
            {
                // The old layout rows are deleted and saved before the copies are added.
                _db.ProfilePaperLayouts.RemoveRange(profileToUpdate.ProfilePaperLayouts);
                await _db.SaveChangesAsync();
            }

            // Each copy takes the layout values from the chosen embosser's own layouts and points
            // to this profile by id.
            var newLayouts = SelectedEmbosser.PaperLayouts
                .Select(pl => new ProfilePaperLayout
                {
                    PaperSize = pl.PaperSize,
                    CharsPerLine = pl.CharsPerLine,
                    LinesPerPage = pl.LinesPerPage,
                    MaxCharsPerLine = pl.MaxCharsPerLine,
                    MaxLinesPerPage = pl.MaxLinesPerPage,
                    BindingMarginChars = pl.BindingMarginChars,
                    TopMarginInLines = pl.TopMarginInLines,
                    EmbosserProfileId = profileToUpdate.Id
                })
                .ToList();

            _db.ProfilePaperLayouts.AddRange(newLayouts);
            // Saving first gives the new layout rows their database-generated ids, which the next
            // line reads.
            await _db.SaveChangesAsync();

            // The first copied layout becomes the selected one. It follows the order of
            // SelectedEmbosser.PaperLayouts.
            profileToUpdate.SelectedProfilePaperLayoutId = newLayouts.FirstOrDefault()?.Id;
            _db.EmbosserProfiles.Update(profileToUpdate);
            await _db.SaveChangesAsync();

            // The reload re-runs LoadProfileData, so the bound properties show the stored result.
            await LoadProfile();
            return true;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error updating profile: {ex.Message}");
            return false;
        }
    }

    protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    public event PropertyChangedEventHandler? PropertyChanged;
}
