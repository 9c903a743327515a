/*
 * Checks that embosser profiles and their paper layouts survive a round trip through a migrated
 * SQLite file, and that settings survive a save and reload. The profile test writes with one
 * context and reads with a second, so it only sees what reached the database file. The settings
 * test puts back the settings it found when it ends, so later tests start from them.
 */
using BraillePrinterApp.Data;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using Microsoft.EntityFrameworkCore;

namespace BraillePrinterApp.Tests;

public class PersistenceTests
{
    [Fact]
    public async Task MigratedDatabaseKeepsProfileWithItsSelectedLayout()
    {
        // NewDatabase gives options for a freshly migrated temporary file, and both contexts below
        // open that same file through them.
        var options = TestApp.NewDatabase();
        using (var db = new AppDbContext(options))
        {
            var profile = new EmbosserProfile { Name = "Office", Type = "IndexEverest", OutputOption = OutputType.File, OutputFileName = "out" };
            db.EmbosserProfiles.Add(profile);
            // The profile is stored before its layouts are added, so the next save inserts the
            // layouts for a profile that already has its key.
            await db.SaveChangesAsync();
            profile.ProfilePaperLayouts.Add(new ProfilePaperLayout { PaperSize = "A4", CharsPerLine = 40, LinesPerPage = 28 });
            profile.ProfilePaperLayouts.Add(new ProfilePaperLayout { PaperSize = "Letter", CharsPerLine = 38, LinesPerPage = 25 });
            await db.SaveChangesAsync();
            // Index 1 is the Letter layout, and it is selected only after the layouts are saved,
            // so the selection points at a stored row.
            profile.SelectedProfilePaperLayout = profile.ProfilePaperLayouts[1];
            await db.SaveChangesAsync();
        }

        // A new context tracks nothing, so the reads below come from the file and not from the
        // first context's objects.
        using (var db = new AppDbContext(options))
        {
            var profile = await db.EmbosserProfiles.Include(p => p.ProfilePaperLayouts).Include(p => p.SelectedProfilePaperLayout).SingleAsync();
            Assert.Equal(OutputType.File, profile.OutputOption);
            Assert.Equal(2, profile.ProfilePaperLayouts.Count);
            Assert.Equal("Letter", profile.SelectedProfilePaperLayout!.PaperSize);

            // Deleting the selected layout must keep the profile and clear its selection, and
            // AsNoTracking reads the stored column rather than the tracked entity.
            db.ProfilePaperLayouts.Remove(profile.SelectedProfilePaperLayout);
            await db.SaveChangesAsync();
            Assert.Null((await db.EmbosserProfiles.AsNoTracking().SingleAsync()).SelectedProfilePaperLayoutId);
        }
    }

    [Fact]
    public void SettingsAreSavedAndReloaded()
    {
        // Current is kept so that the final Save restores the settings in effect before the test.
        var current = SettingsService.Current;
        var settings = SettingsService.Load();
        settings.Grade = 2;
        settings.Language = "Arabic";
        SettingsService.Save(settings);

        var reloaded = SettingsService.Load();
        Assert.Equal(2, reloaded.Grade);
        Assert.Equal("Arabic", reloaded.Language);
        // The module initializer points HOME at a temporary folder, so the app data folder must
        // lie under it.
        Assert.StartsWith(Environment.GetEnvironmentVariable("HOME")!, Paths.GetAppDataFolder());
        SettingsService.Save(current);
    }
}
