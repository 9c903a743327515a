/*
 * Tests go through the SetupEmbosserViewModel resolved from App.Services, opening the setup window
 * from a main window and adding profiles through the model selection dialog. Results are read back
 * through a fresh AppDbContext on the same database file. The database lives for the whole run, so
 * profiles from earlier tests remain, and each test uses names of its own, as the Single lookups
 * by name require.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using BraillePrinterApp.Data;
using BraillePrinterApp.Models;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Views;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Tests;

// Settings > Embosser setup and File > Emboss as a user reaches them, on the database the App
// migrated under the test run's own home folder.
public class EmbossingTests
{
    private static SetupEmbosserViewModel Setup => App.Services.GetRequiredService<SetupEmbosserViewModel>();

    // What the database file holds, read by a context of the test's own.
    private static AppDbContext Stored() => new(TestApp.Database(Path.Combine(Paths.GetAppDataFolder(), "app.db")));

    // Adds a profile for the model through Add in the setup window, with output to a file of its name.
    private static async Task<EmbosserProfile> AddProfile(SetupEmbosserWindow setup, string type, string name)
    {
        var add = await ScreenTests.ClickButtonAndWait<EmbosserModelSelectionWindow>(setup, "Add");
        var vm = (EmbosserModelSelectionViewModel)add.DataContext!;
        // The models load after the dialog opens, so the test waits for all six.
        await TestApp.WaitFor(() => vm.AvailableEmbossers.Count == 6);
        vm.SelectedEmbosser = vm.AvailableEmbossers.Single(e => e.Type == type);
        vm.EmbosserProfileName = name;
        // Together with OutputFileName, sends embossed output to a file instead of a printer.
        vm.IsFileSelected = true;
        vm.OutputFileName = name;
        ScreenTests.ClickButton(add, "SaveButton");
        // Saving finishes asynchronously. The profile returned is the instance in Setup's list,
        // which the Same checks in later tests compare against.
        await TestApp.WaitFor(() => Setup.AvailableEmbosserProfiles.Any(p => p.Name == name));
        return Setup.AvailableEmbosserProfiles.Single(p => p.Name == name);
    }

    private static async Task<SetupEmbosserWindow> OpenSetup(MainWindow main, EmbosserProfile? profile = null)
    {
        // The setup window opens showing whichever profile is selected here, or none.
        Setup.SelectedProfile = profile;
        return await ScreenTests.Click<SetupEmbosserWindow>(main, "EmbosserSetup");
    }

    private static ProfilePaperLayout StoredLayout(EmbosserProfile profile)
    {
        using var db = Stored();
        return db.ProfilePaperLayouts.Single(l => l.Id == profile.SelectedProfilePaperLayoutId);
    }

    [AvaloniaFact]
    public async Task AddingAProfileCopiesTheModelLayoutsAndSelectsTheFirst()
    {
        var main = ScreenTests.OpenMainWindow();
        var setup = await OpenSetup(main);
        await AddProfile(setup, "BrailleBox", "Box");
        setup.Close();

        using var db = Stored();
        var model = db.Embossers.Include(e => e.PaperLayouts).Single(e => e.Type == "BrailleBox");
        var profile = db.EmbosserProfiles.Include(p => p.ProfilePaperLayouts).Single(p => p.Name == "Box");
        Assert.Equal(model.PaperLayouts.Select(l => (l.PaperSize, l.CharsPerLine, l.LinesPerPage, l.MaxCharsPerLine, l.MaxLinesPerPage)),
            profile.ProfilePaperLayouts.OrderBy(l => l.Id).Select(l => (l.PaperSize, l.CharsPerLine, l.LinesPerPage, l.MaxCharsPerLine, l.MaxLinesPerPage)));
        // The selected layout is the copy with the lowest Id, the first one copied.
        Assert.Equal(profile.ProfilePaperLayouts.Min(l => l.Id), profile.SelectedProfilePaperLayoutId);
        main.Hide();
    }

    [AvaloniaFact]
    public async Task RemovingTheSelectedProfileMovesTheSelection()
    {
        var main = ScreenTests.OpenMainWindow();
        var setup = await OpenSetup(main);
        var removed = await AddProfile(setup, "Braillo300", "Gone");
        await AddProfile(setup, "Index4Waves", "Kept");
        setup.FindControl<ListBox>("EmbosserProfilesListBox")!.SelectedItem = removed;

        ScreenTests.ClickButton(setup, "Remove");

        await TestApp.WaitFor(() => !Setup.AvailableEmbosserProfiles.Contains(removed));
        // After the removal, the selection moves to the first remaining profile, and the list box
        // follows it.
        Assert.Same(Setup.AvailableEmbosserProfiles.First(), Setup.SelectedProfile);
        Assert.Same(Setup.SelectedProfile, setup.FindControl<ListBox>("EmbosserProfilesListBox")!.SelectedItem);
        using var db = Stored();
        Assert.False(db.EmbosserProfiles.Any(p => p.Name == "Gone"));
        setup.Close();
        main.Hide();
    }

    [AvaloniaFact]
    public async Task PickedLayoutStaysWhileAnotherProfileIsLookedAt()
    {
        var main = ScreenTests.OpenMainWindow();
        var other = await AddProfile(await OpenSetup(main), "BrailleBox", "Other");
        var profile = await AddProfile(await OpenSetup(main), "IndexEverest", "Letter");
        var setup = await OpenSetup(main, profile);
        var list = setup.FindControl<ListBox>("EmbosserProfilesListBox")!;
        // The paper size combo box is the only ComboBox in the setup window.
        var paper = setup.GetLogicalDescendants().OfType<ComboBox>().Single();
        paper.SelectedItem = profile.ProfilePaperLayouts.Single(l => l.PaperSize.StartsWith("Letter"));

        list.SelectedItem = other;
        list.SelectedItem = profile;

        // Looking at another profile and coming back keeps the Letter layout picked before,
        // without saving it.
        Assert.Same(profile.SelectedProfilePaperLayout, paper.SelectedItem);
        ScreenTests.ClickButton(await ScreenTests.ClickButtonAndWait<PaperLayoutConfirmMessage>(setup, "SaveButton"), "Yes");
        await TestApp.WaitFor(() => !setup.IsVisible);
        Assert.StartsWith("Letter", StoredLayout(profile).PaperSize);
        main.Hide();
    }

    [AvaloniaFact]
    public async Task LayoutPastTheMaximumIsBroughtWithinItAndSavedOnlyWhenConfirmed()
    {
        var main = ScreenTests.OpenMainWindow();
        var profile = await AddProfile(await OpenSetup(main), "IndexEverest", "Wide");
        var setup = await OpenSetup(main, profile);
        setup.FindControl<TextBox>("CharsPerLineBox")!.Text = "40";
        setup.FindControl<TextBox>("BindingMarginCharBox")!.Text = "2";

        var confirm = await ScreenTests.ClickButtonAndWait<PaperLayoutConfirmMessage>(setup, "SaveButton");
        var offered = (PaperLayoutConfirmViewModel)confirm.DataContext!;
        // 40 characters plus a 2-cell binding margin is more than the paper takes, so 29
        // characters are offered and the margin stays 2. Lines and top margin come back as 28 and
        // 0.
        Assert.Equal((29, 2, 28, 0), (offered.CharPerLine, offered.BindingMargin, offered.LinePerPage, offered.TopMargin));
        ScreenTests.ClickButton(confirm, "No");
        await TestApp.WaitFor(() => !confirm.IsVisible);
        // Answering No leaves the stored layout at its earlier 31 characters.
        Assert.Equal(31, StoredLayout(profile).CharsPerLine);

        ScreenTests.ClickButton(await ScreenTests.ClickButtonAndWait<PaperLayoutConfirmMessage>(setup, "SaveButton"), "Yes");
        await TestApp.WaitFor(() => !setup.IsVisible);
        Assert.Equal((29, 2), (StoredLayout(profile).CharsPerLine, StoredLayout(profile).BindingMarginChars));
        main.Hide();
    }

    [AvaloniaFact]
    public async Task CancelDiscardsAnEditedLayout()
    {
        var main = ScreenTests.OpenMainWindow();
        var profile = await AddProfile(await OpenSetup(main), "IndexEverestV3", "Undone");
        var setup = await OpenSetup(main, profile);
        setup.FindControl<TextBox>("LinesPerPageBox")!.Text = "20";
        Setup.SelectedProfile!.IsTwoSided = true;

        ScreenTests.ClickButton(setup, "CancelButton");

        await TestApp.WaitFor(() => !setup.IsVisible);
        // Cancel undoes both the edited line count and the two-sided flag in memory, and nothing
        // reaches the database.
        Assert.Equal((28, false), (Setup.SelectedProfile!.SelectedProfilePaperLayout!.LinesPerPage, Setup.SelectedProfile.IsTwoSided));
        Assert.Equal(28, StoredLayout(profile).LinesPerPage);
        main.Hide();
    }

    [AvaloniaFact]
    public async Task EmbossingToFileWritesTheChosenPagesAndCopies()
    {
        var main = ScreenTests.OpenMainWindow();
        var profile = await AddProfile(await OpenSetup(main), "IndexEverest", "Booklet");
        var language = await ScreenTests.Click<LanguageSelectionWindow>(main, "NewFile");
        ((LanguageSelectionViewModel)language.DataContext!).SelectedType = "Text";
        var editor = await ScreenTests.ClickButtonAndWait<TextToBrailleWindow>(language, "OkButton");
        var text = (TextToBrailleWindowViewModel)editor.DataContext!;
        text.InputText = string.Join("\n", Enumerable.Range(1, 70));
        await TestApp.WaitFor(() => text.BrailleOutput?.Length > 0);

        Setup.SelectedProfile = null;
        var error = await ScreenTests.Click<ErrorMessage>(editor, "Emboss");
        // With no profile selected, Emboss shows an error, and its message is the string key
        // itself.
        Assert.Equal("PaperLayoutMessage", ((ErrorMessageViewModel)error.DataContext!).Message);
        error.Close();

        Setup.SelectedProfile = profile;
        var copies = await ScreenTests.Click<EmbossCopiesWindow>(editor, "Emboss");
        var job = (EmbossCopiesViewModel)copies.DataContext!;
        (job.NumberOfCopies, job.PrintPageRange, job.StartPage, job.EndPage) = (2, true, 2, 3);
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Booklet.brf");
        ScreenTests.ClickButton(copies, "OkButton");
        await ScreenTests.Pick(file);
        await TestApp.WaitFor(() => ScreenTests.Opened.OfType<SuccessMessage>().Any());

        // Pages of 27 lines and the page number on the last line (at the bottom, the default); the
        // trailing line end and form feed are trimmed when the file is written.
        string Lines(int first, int last) => string.Concat(Enumerable.Range(first, last - first + 1)
            .Select(n => "#" + string.Concat(n.ToString().Select(d => "JABCDEFGHI"[d - '0'])) + "\r\n"));
        Assert.Equal("\u001bDTM0,BI0,MC2,DP1,CH31,LP28,PN0;" + Lines(28, 54) + "#B".PadLeft(31) + "\r\n\f" + Lines(55, 70)
            + string.Concat(Enumerable.Repeat("\r\n", 11)) + "#C".PadLeft(31), File.ReadAllText(file));
        editor.Close();
        main.Hide();
    }
}
