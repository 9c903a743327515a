/*
 * Builds view models directly, without windows, to check the editors' delayed translation, the
 * embosser setup's link to the main window with its recovery from a failed delete, and the Quran
 * search. Each embosser setup gets its own freshly migrated database. Translations arrive after a
 * pause, so the tests wait and then check what came out.
 */
using Avalonia.Headless.XUnit;
using BraillePrinterApp.Data;
using BraillePrinterApp.Models;
using BraillePrinterApp.ViewModels;
using Microsoft.EntityFrameworkCore;

namespace BraillePrinterApp.Tests;

public class ViewModelTests
{
    /// <summary>
    /// Each call opens a context on a new temporary database, so no two setups share profiles.
    /// </summary>
    private static SetupEmbosserViewModel NewSetupEmbosser() => new(new AppDbContext(TestApp.NewDatabase()));

    /// <summary>
    /// Builds the choice of English text on top of the given settings.
    /// </summary>
    private static LanguageSelectionViewModel English(SettingsViewModel settings) =>
        new(settings) { SelectedLanguage = "English", SelectedType = "Text" };

    [AvaloniaFact]
    public async Task TextEditorShowsBrailleAndFollowsGradeChange()
    {
        var settings = new SettingsViewModel(new Models.AppSettings());
        var vm = new TextToBrailleWindowViewModel(English(settings), settings, NewSetupEmbosser(),
            ViewModelBase.HeaderViewModel, ViewModelBase.FooterViewModel, new PageNumberingViewModel());
        var outputs = new List<string>();
        // Records each published BrailleOutput, which shows how many translations came out.
        vm.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(vm.BrailleOutput)) outputs.Add(vm.BrailleOutput); };

        // Three quick changes in a row. Only the last, "the", comes out, as ⠞⠓⠑ letter by letter
        // in grade 1, so the earlier inputs were dropped.
        foreach (var text in new[] { "a", "ab", "the" })
            vm.InputText = text;
        await TestApp.WaitFor(() => outputs.Count > 0);
        // The extra wait gives any late translation of "a" or "ab" time to be recorded.
        await Task.Delay(700);
        Assert.Equal(new[] { "⠞⠓⠑" }, outputs);

        settings.AppSettings.BrailleGradeMode = "Grade2";
        // ApplyChanges turns the mode "Grade2" into Grade 2, and the editor retranslates "the" as
        // ⠮.
        settings.ApplyChanges();
        await TestApp.WaitFor(() => vm.BrailleOutput == "⠮");
        Assert.Equal(2, settings.AppSettings.Grade);
    }

    [AvaloniaFact]
    public async Task BrailleEditorShowsText()
    {
        var settings = new SettingsViewModel(new Models.AppSettings());
        var vm = new BrailleToTextViewModel(English(settings), settings, NewSetupEmbosser(),
            ViewModelBase.HeaderViewModel, ViewModelBase.FooterViewModel, new PageNumberingViewModel());

        vm.BrailleInput = "⠓⠑⠇⠇⠕";

        await TestApp.WaitFor(() => vm.OutputText == "hello");

        // Braille cleared before its translation was due leaves the text empty.
        vm.BrailleInput = "⠓⠊";
        vm.BrailleInput = "";
        // After this wait the text must still be empty.
        await Task.Delay(700);
        Assert.Equal("", vm.OutputText);
    }

    [AvaloniaFact]
    public async Task EmbosserSetupSelectionReachesMainWindowAndFailedRemovalKeepsProfile()
    {
        var options = TestApp.NewDatabase();
        var db = new AppDbContext(options);
        db.EmbosserProfiles.Add(new EmbosserProfile { Name = "Office", Type = "IndexEverest", OutputOption = OutputType.File, OutputFileName = "out",
            ProfilePaperLayouts = [new ProfilePaperLayout { PaperSize = "A4", CharsPerLine = 40, LinesPerPage = 28 }] });
        db.SaveChanges();
        var setup = new SetupEmbosserViewModel(db);
        // The setup loads its profiles after it is built, so the count is awaited.
        await TestApp.WaitFor(() => setup.AvailableEmbosserProfiles.Count == 1);

        var settings = new SettingsViewModel(new Models.AppSettings());
        var main = new MainWindowViewModel(English(settings), settings, setup);
        var changed = new List<string?>();
        main.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        // Selecting a profile in the setup must raise SelectedEmbosserProfile on the main view
        // model, carrying the same object.
        setup.SelectedProfile = setup.AvailableEmbosserProfiles[0];
        Assert.Contains(nameof(main.SelectedEmbosserProfile), changed);
        Assert.Same(setup.SelectedProfile, main.SelectedEmbosserProfile);

        // The database refuses the removal once; the next save must not finish it.
        db.Database.ExecuteSqlRaw("CREATE TRIGGER KeepProfile BEFORE DELETE ON EmbosserProfiles BEGIN SELECT RAISE(ABORT, 'kept'); END");
        // The trigger aborts every delete on EmbosserProfiles, so this removal fails and the
        // profile must stay in the list.
        await setup.RemoveEmbosserProfileAsync(setup.SelectedProfile.Id);
        db.Database.ExecuteSqlRaw("DROP TRIGGER KeepProfile");
        Assert.Single(setup.AvailableEmbosserProfiles);
        // With the trigger gone, this save must not carry out the earlier removal.
        await setup.SaveSelectedProfileAsync();

        using var stored = new AppDbContext(options);
        // A fresh context confirms the profile and its A4 layout are still stored.
        Assert.Equal("A4", stored.EmbosserProfiles.Include(p => p.ProfilePaperLayouts).Single().ProfilePaperLayouts.Single().PaperSize);
    }

    [Fact]
    public void QuranSearchFindsVersesWithAndWithoutTashkeel()
    {
        var vm = new QuranSearchViewModel();
        // This local helper sets the mode, runs the search and gives the results as sura:verse.
        List<string> Find(string text, string mode)
        {
            vm.SetSearchModeCommand.Execute(mode);
            vm.SearchText = text;
            vm.SearchCommand.Execute(null);
            return vm.SearchResults.Select(r => $"{r.SuraNumber}:{r.AyaNumber}").ToList();
        }

        // The bare word in partial mode and the fully voweled word in whole mode find the same two
        // verses.
        Assert.Equal(new[] { "1:1", "1:3" }, Find("الرحمن", "partial"));
        Assert.Equal(new[] { "1:1", "1:3" }, Find("الرَّحْمَٰنِ", "whole"));
        // Whole mode finds four verses, and partial mode adds 114:6, where the letters occur only
        // within a longer word.
        Assert.Equal(new[] { "114:1", "114:2", "114:3", "114:5" }, Find("الناس", "whole"));
        Assert.Equal(new[] { "114:1", "114:2", "114:3", "114:5", "114:6" }, Find("الناس", "partial"));
        // A search of only spaces gives no results.
        Assert.Empty(Find("  ", "partial"));

        // Each inserted verse is added after the content already there, with one space between
        // them.
        vm.InsertAyaCommand.Execute("قُلْ هُوَ اللَّهُ أَحَدٌ");
        vm.InsertAyaCommand.Execute("اللَّهُ الصَّمَدُ");
        Assert.Equal("قُلْ هُوَ اللَّهُ أَحَدٌ اللَّهُ الصَّمَدُ", vm.EditorContent);
    }
}
