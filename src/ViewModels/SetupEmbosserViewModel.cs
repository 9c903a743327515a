using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BraillePrinterApp.Data;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services.Formatter;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BraillePrinterApp.ViewModels
{
    /// <summary>
    /// Profiles in the list are entities tracked by the shared context. Edits to them are saved
    /// with SaveChangesAsync and discarded by detaching them.
    /// </summary>
    public class SetupEmbosserViewModel : INotifyPropertyChanged
    {
        private readonly AppDbContext _db;

        // Fields
        private EmbosserProfile? _selectedProfile;

        // Properties
        public EmbosserProfile? SelectedProfile
        {
            get => _selectedProfile;
            set
            {
                // Reassigning the same instance does nothing, so no handler is added twice and no
                // notification is raised.
                if (_selectedProfile != value)
                {
                    if (_selectedProfile != null)
                    {
                        // Unhook the outgoing profile so it stops raising into this view model
                        // once deselected.
                        _selectedProfile.PropertyChanged -= OnProfileChanged;
                    }

                    _selectedProfile = value;

                    if (_selectedProfile != null)
                    {
                        _selectedProfile.PropertyChanged += OnProfileChanged;

                        // Set default paper layout if none selected
                        if (_selectedProfile.SelectedProfilePaperLayout == null && 
                            _selectedProfile.ProfilePaperLayouts?.Any() == true)
                        {
                            // Default to the first layout only when none is chosen and the profile
                            // owns at least one. This changes the tracked entity, so the next save
                            // persists it.
                            _selectedProfile.SelectedProfilePaperLayout = _selectedProfile.ProfilePaperLayouts.First();
                        }
                    }

                    OnPropertyChanged(nameof(SelectedProfile));
                }
            }
        }

        public SetupEmbosserViewModel(AppDbContext db)
        {
            _db = db;
            LoadEmbosserProfilesAsync();
        }

        /// <summary>
        /// The list is cleared and refilled in place rather than replaced, so bindings to it stay
        /// attached.
        /// </summary>
        public ObservableCollection<EmbosserProfile> AvailableEmbosserProfiles { get; set; } = [];

        public async Task LoadEmbosserProfilesAsync()
        {
            // Store the ID of the currently selected profile if any
            var selectedId = SelectedProfile?.Id;

            // Unsubscribe from events for existing profiles
            foreach (var profile in AvailableEmbosserProfiles)
            {
                profile.PropertyChanged -= OnProfileChanged;
            }

            // The list stays empty while the query runs.
            AvailableEmbosserProfiles.Clear();
            // Both layout navigations are loaded so the selection setter can default a layout.
            var newProfiles = await _db.EmbosserProfiles
                .Include(p => p.SelectedProfilePaperLayout)
                .Include(p => p.ProfilePaperLayouts)
                .ToListAsync();

            foreach (var profile in newProfiles)
            {
                profile.PropertyChanged += OnProfileChanged;
                AvailableEmbosserProfiles.Add(profile);
            }

            // Restore selection if the profile still exists
            if (selectedId.HasValue)
            {
                // Yields null when the previously selected profile no longer exists, which clears
                // the selection.
                SelectedProfile = AvailableEmbosserProfiles.FirstOrDefault(p => p.Id == selectedId.Value);
            }
            else
            {
                SelectedProfile = null;
            }
        }

        public async Task RemoveEmbosserProfileAsync(int profileId)
        {
            var profileToRemove = await _db.EmbosserProfiles
                .Include(p => p.SelectedProfilePaperLayout)
                .Include(p => p.ProfilePaperLayouts)
                .FirstOrDefaultAsync(p => p.Id == profileId);

            if (profileToRemove != null)
            {
                // All saves below share one transaction. If any step throws, the transaction is
                // disposed uncommitted and the profile stays in the list.
                try
                {
                    // Unsubscribe from property changed events
                    profileToRemove.PropertyChanged -= OnProfileChanged;

                    // Begin a transaction
                    using var transaction = await _db.Database.BeginTransactionAsync();

                    // First, clear the SelectedProfilePaperLayoutId
                    profileToRemove.SelectedProfilePaperLayoutId = null;
                    // The cleared reference is saved first, so the profile row no longer points at
                    // a layout about to be deleted.
                    _db.EmbosserProfiles.Update(profileToRemove);
                    await _db.SaveChangesAsync();

                    // Then remove all related layouts
                    if (profileToRemove.ProfilePaperLayouts?.Any() == true)
                    {
                        _db.ProfilePaperLayouts.RemoveRange(profileToRemove.ProfilePaperLayouts);
                        await _db.SaveChangesAsync();
                    }

                    // Finally remove the profile
                    _db.EmbosserProfiles.Remove(profileToRemove);
                    await _db.SaveChangesAsync();

                    // Commit the transaction
                    await transaction.CommitAsync();

                    // Read before the list changes: a list box bound to the selection clears it
                    // when the selected item leaves the list.
                    var wasSelected = SelectedProfile?.Id == profileId;

                    // Remove from available profiles
                    AvailableEmbosserProfiles.Remove(profileToRemove);

                    // Detach the removed profile
                    _db.Entry(profileToRemove).State = EntityState.Detached;

                    // If this was the selected profile, update the selection
                    if (wasSelected)
                    {
                        // Selection moves to the first remaining profile, or null when none
                        // remain.
                        SelectedProfile = AvailableEmbosserProfiles.FirstOrDefault();
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine($"Error removing profile: {ex.Message}");
                    // The database rolled back, so the tracked removal is discarded and the list
                    // read again, or a later save would finish it.
                    _db.ChangeTracker.Clear();
                    await LoadEmbosserProfilesAsync();
                }
            }
        }

        /// <summary>
        /// Returns null when no layout is selected. Otherwise it returns the values from the
        /// validation calls, which are not written back to the layout. The work is synchronous and
        /// wrapped in a completed task.
        /// </summary>
        public Task<(int charsPerLine, int bindingMargin, int linesPerPage, int topMargin)?> ValidateSelectedProfileAsync()
        {
            if (SelectedProfile?.SelectedProfilePaperLayout == null)
                return Task.FromResult<(int charsPerLine, int bindingMargin, int linesPerPage, int topMargin)?>(null);

            var layout = SelectedProfile.SelectedProfilePaperLayout;

            // Validate page width and binding margin
            var (validatedChars, validatedBinding) = Validation.PageWidthValidation(
                layout.CharsPerLine,
                layout.BindingMarginChars,
                layout.MaxCharsPerLine);

            // Validate page height and top margin
            var (validatedLines, validatedTopMargin) = Validation.PageHeightValidation(
                layout.LinesPerPage,
                layout.TopMarginInLines,
                layout.MaxLinesPerPage);

            return Task.FromResult<(int charsPerLine, int bindingMargin, int linesPerPage, int topMargin)?>(
                (validatedChars, validatedBinding, validatedLines, validatedTopMargin));
        }

        public async Task SaveSelectedProfileAsync()
        {
            if (SelectedProfile != null)
            {
                // This saves every pending change in the context, not only the selected profile.
                await _db.SaveChangesAsync();
                // Raised so bindings re-read the saved profile.
                OnPropertyChanged(nameof(SelectedProfile));
            }
        }

        public async Task CancelChangesAsync()
        {
            if (SelectedProfile != null)
            {
                // Store the selected profile's ID
                var selectedId = SelectedProfile.Id;

                // Detach all entities to discard changes
                foreach (var entry in _db.ChangeTracker.Entries().ToList())
                {
                    // ToList snapshots the entries because detaching changes the tracked set.
                    // Detaching drops unsaved edits for every entity.
                    entry.State = EntityState.Detached;
                }
                
                // Reload the entire list to ensure fresh state
                await LoadEmbosserProfilesAsync();

                // Restore the selected profile
                SelectedProfile = AvailableEmbosserProfiles.FirstOrDefault(p => p.Id == selectedId);
            }
        }

        private void OnProfileChanged(object? sender, PropertyChangedEventArgs e)
        {
            _ = e.PropertyName == nameof(EmbosserProfile.SelectedProfilePaperLayout);
        }

        // INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
