/*
 * Works the header, page numbering, interface language, Close, the lone Alt key and the help links
 * through real windows on the headless platform. Dialogs edit temporary values that reach the
 * editor's view models only on OK or Save. Each test puts back the shared state it changed, such
 * as the header, the numbering, the saved language and PATH, so later tests start from the same
 * place.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using BraillePrinterApp.Services;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Views;

namespace BraillePrinterApp.Tests;

// Jobs that the main window and both editors share.
public class WindowJobTests
{
    [AvaloniaFact]
    public async Task HeaderAndPageNumberingApplyOnlyOnOk()
    {
        var window = await ScreenTests.OpenEditor<TextToBrailleWindow>("English", "Text");
        var vm = (TextToBrailleWindowViewModel)window.DataContext!;
        // The committed header is kept so the end of the test can restore it.
        var committed = (vm.HeaderViewModel.HeaderText, vm.HeaderViewModel.BrailleHeaderOutput);

        var header = await ScreenTests.Click<HeaderWindow>(window, "Header");
        ((HeaderViewModel)header.DataContext!).TempHeaderText = "abc";
        // Cancel drops the temporary text, so the braille header stays as committed.
        ScreenTests.ClickButton(header, "CancelButton");
        Assert.Equal(committed.BrailleHeaderOutput, vm.HeaderViewModel.BrailleHeaderOutput);

        header = await ScreenTests.Click<HeaderWindow>(window, "Header");
        ((HeaderViewModel)header.DataContext!).TempHeaderText = "abc";
        ScreenTests.ClickButton(header, "OkButton");
        // OK applies the text, translated as ⠁⠃⠉.
        Assert.Equal("⠁⠃⠉", vm.HeaderViewModel.BrailleHeaderOutput);

        var numbering = await ScreenTests.Click<PageNumberingWindow>(window, "PageNumbering");
        ((PageNumberingViewModel)numbering.DataContext!).TempLocation = "Top";
        // Closing the window, without Save, leaves the applied mode at 2.
        numbering.Close();
        await TestApp.WaitFor(() => !numbering.IsVisible);
        Assert.Equal(2, vm.PageNumberingViewModel.PageNumberingMode);

        numbering = await ScreenTests.Click<PageNumberingWindow>(window, "PageNumbering");
        // Save applies the pending location, and the mode becomes 1.
        ScreenTests.ClickButton(numbering, "SaveButton");
        await TestApp.WaitFor(() => vm.PageNumberingViewModel.PageNumberingMode == 1);

        ((PageNumberingViewModel)numbering.DataContext!).TempLocation = "Bottom";
        // The location is set back and applied, and the header is restored, so later editors start
        // from the earlier values.
        vm.PageNumberingViewModel.ApplyChanges();
        (vm.HeaderViewModel.HeaderText, vm.HeaderViewModel.BrailleHeaderOutput) = committed;
        window.Close();
    }

    [AvaloniaFact]
    public async Task ApplicationLanguageIsKeptAndAsksForTheRestart()
    {
        var window = ScreenTests.OpenMainWindow();
        var dialog = await ScreenTests.Click<AppLanguageWindow>(window, "ApplicationLanguage");
        var settings = (SettingsViewModel)dialog.DataContext!;
        settings.SelectedLanguage = "Arabic";

        // Save stores the language at once and then asks about restarting.
        var confirm = await ScreenTests.ClickButtonAndWait<ConfirmMessage>(dialog, "SaveButton");
        Assert.Equal("Arabic", SettingsService.Load().Language);
        ScreenTests.ClickButton(confirm, "No");

        // A question closed by its window, not by a button, is answered no.
        var question = new ConfirmMessage("OpenFilesAlert", "ConfirmMessage");
        // The question is shown with the main window as owner, and closing it directly must
        // complete the task with false.
        var answer = question.ShowDialogAsync(window);
        question.Close();
        await TestApp.WaitFor(() => answer.IsCompleted);
        Assert.False(answer.Result);

        // The language goes back to System and is saved, so later tests do not start in Arabic.
        settings.SelectedLanguage = settings.AppSettings.Language = "System";
        SettingsService.Save(settings.AppSettings);
        dialog.Close();
        window.Hide();
    }

    [AvaloniaFact]
    public async Task CloseEndsOneEditor()
    {
        var first = await ScreenTests.OpenEditor<TextToBrailleWindow>("English", "Text");
        var second = await ScreenTests.OpenEditor<BrailleToTextWindow>("English", "Braille");

        // Close on the second editor hides only that editor.
        ScreenTests.MenuEntry(second, "Close").RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        Assert.False(second.IsVisible);
        Assert.True(first.IsVisible);
        first.Close();
    }

    [AvaloniaFact]
    public void LoneAltOpensAndClosesTheMenu()
    {
        var window = ScreenTests.OpenMainWindow();
        var file = window.FindControl<Menu>("MainMenu")!.Items.OfType<MenuItem>().First();
        void Alt()
        {
            // Down and then up with no other key in between makes a lone Alt press, which toggles
            // the first menu.
            window.RaiseEvent(new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, Key = Key.LeftAlt });
            window.RaiseEvent(new KeyEventArgs { RoutedEvent = InputElement.KeyUpEvent, Key = Key.LeftAlt });
        }

        Alt();
        Assert.True(file.IsSubMenuOpen);
        Alt();
        Assert.False(file.IsSubMenuOpen);
        window.Hide();
    }

    [AvaloniaTheory]
    [InlineData("FeedBack", "#notes")]
    [InlineData("CheckForUpdates", "#downloads")]
    public async Task HelpAddressesGoToTheBrowserOpener(string menu, string end)
    {
        // A stand-in xdg-open on the PATH writes down the address it is handed.
        var folder = Directory.CreateTempSubdirectory().FullName;
        var opened = Path.Combine(folder, "opened.txt");
        // The script writes its first argument into opened.txt.
        File.WriteAllText(Path.Combine(folder, "xdg-open"), $"#!/bin/sh\necho \"$1\" > {opened}\n");
        File.SetUnixFileMode(Path.Combine(folder, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        // Putting the folder first on PATH makes this script the one found.
        Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
        try
        {
            var window = ScreenTests.OpenMainWindow();
            ScreenTests.MenuEntry(window, menu).RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            // Waits until the recorded address ends with the expected fragment.
            await TestApp.WaitFor(() => File.Exists(opened) && File.ReadAllText(opened).Trim().EndsWith(end));
            window.Hide();
        }
        finally
        {
            // PATH is restored in finally, so later tests get the original even when the wait
            // fails.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
