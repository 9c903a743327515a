/*
 * Hosts the application's main menu window: it opens the conversion editors, settings dialogs and
 * help windows, and controls how the app shuts down. Pressing Alt on its own, with no other key in
 * between, opens or closes the first top-level menu; the key handlers and the menu helpers share
 * three flags to do this. New or opened documents are routed to a text-to-braille or
 * braille-to-text window. That window's view model is assembled from services resolved from
 * App.Services plus a language selector. Closing the window, or choosing Exit, always goes through
 * ExitApplication, which ends the process only once no editor windows remain open.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using System.Diagnostics;
using System.Collections.Generic;
using Avalonia.Controls.ApplicationLifetimes;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BraillePrinterApp.Services;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Models;

namespace BraillePrinterApp.Views
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Supplies the data context for bindings and the shared settings and embosser profile
        /// passed to the dialogs.
        /// </summary>
        private readonly MainWindowViewModel _viewModel;
        /// <summary>
        /// True after FocusMenuItem opens a submenu and false after CloseAllMenus, so the next lone
        /// Alt knows which way to toggle.
        /// </summary>
        private bool _isMenuOpen = false;
        /// <summary>
        /// Set by an Alt key-down and cleared on Alt key-up; while it is true, any other key-down
        /// marks the Alt press as part of a shortcut.
        /// </summary>
        private bool _altPressed = false;
        /// <summary>
        /// Records that a non-Alt key arrived during the current Alt press; for example, Alt then F
        /// then Alt release leaves this true, so the menu is not toggled.
        /// </summary>
        private bool _otherKeyPressed = false;
        /// <summary>
        /// Used when no view model is passed in; it resolves one from the application's service
        /// provider, which must already be built.
        /// </summary>
        public MainWindow() : this(App.Services.GetRequiredService<MainWindowViewModel>())
        {
        }

        public MainWindow(MainWindowViewModel viewModel)
        {
            InitializeComponent();
            // Closing is routed to OnClosing so that the title-bar close button follows the same
            // confirmation path as the Exit menu item.
            this.Closing += OnClosing;

            _viewModel = viewModel;
            DataContext = _viewModel;

            this.KeyDown += MainWindow_KeyDown;
            this.KeyUp += MainWindow_KeyUp;
            this.SizeChanged += MainWindow_SizeChanged;
        }

        private void MainWindow_KeyDown(object? sender, KeyEventArgs e)
        {
            // Detect Alt press
            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                // Each new Alt press starts a clean sequence by clearing any other-key mark left
                // from before.
                _altPressed = true;
                _otherKeyPressed = false;
            }
            else
            {
                // If another key is pressed while Alt is down, mark it
                if (_altPressed)
                    _otherKeyPressed = true;
            }
        }

        private void MainWindow_KeyUp(object? sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                // Only toggle menu if Alt was pressed alone
                if (_altPressed && !_otherKeyPressed)
                {
                    // With a lone Alt press, an open menu is closed and a closed one opens its
                    // first item.
                    if (_isMenuOpen)
                        CloseAllMenus();
                    else
                        FocusMenuItem(0);
                }

                // The flags are reset on every Alt release, whether or not the menu was toggled.
                // Marking the event handled keeps the release from also reaching other handlers.
                _altPressed = false;
                _otherKeyPressed = false;
                e.Handled = true;
            }
        }

        private void FocusMenuItem(int index)
        {
            var menu = this.FindControl<Menu>("MainMenu");
            // If MainMenu is not found, the lifted comparison on null is false. An index past the
            // item count, or an entry that is not a MenuItem, also does nothing, and _isMenuOpen
            // stays unchanged.
            if (menu?.Items.Count > index && menu.Items[index] is MenuItem menuItem)
            {
                menuItem.Focus();
                menuItem.IsSubMenuOpen = true;
                _isMenuOpen = true;
            }
        }

        private void CloseAllMenus()
        {
            var menu = this.FindControl<Menu>("MainMenu");
            if (menu != null)
            {
                foreach (var item in menu.Items)
                {
                    if (item is MenuItem menuItem)
                    {
                        // Only top-level items are closed directly; nested submenus are not
                        // visited here.
                        menuItem.IsSubMenuOpen = false;
                    }
                }
            }
            // The flag is cleared and focus returned to the window even when the menu control is
            // missing, so the next lone Alt opens the menu again.
            _isMenuOpen = false;
            this.Focus();
        }

        private void MainWindow_SizeChanged(object? sender, SizeChangedEventArgs e)
        {
            // The redraw happens when either dimension is under its limit; for example, 1024×480
            // triggers it because the height is below 500.
            if (e.NewSize.Width < 800 || e.NewSize.Height < 500)
            {
                this.InvalidateVisual(); // Redraw if needed to maintain alignment
            }
        }

        private IEnumerable<Window> GetOpenWindows()
        {
            if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                return desktop.Windows;
            // Outside a classic desktop lifetime no windows are reported, so HasOpenChildWindows
            // is false and exit proceeds without a prompt.
            return Enumerable.Empty<Window>();
        }

        private bool HasOpenChildWindows()
        {
            // Only the two editor window types count; open dialogs such as settings or help do not
            // block exit.
            return GetOpenWindows().Any(w => w is TextToBrailleWindow || w is BrailleToTextWindow);
        }

        private async void OnNewFile(object? sender, RoutedEventArgs e)
        {
            var viewModel = await new LanguageSelectionWindow(_viewModel.AppSettingsViewModel).ShowDialog<LanguageSelectionViewModel?>(this);

            if (viewModel != null)
            {
                // Exactly "Text" opens the text-to-braille editor; any other selected type opens
                // the braille-to-text editor.
                if (viewModel.SelectedType == "Text")
                {
                    OpenTextToBrailleWindow(languageSelector: viewModel);
                }
                else
                {
                    OpenBrailleToTextWindow(languageSelector: viewModel);
                }
            }
        }

        private async void OnOpenFile(object? sender, RoutedEventArgs e)
        {
            var fileResult = await FileService.OpenTextFileAsync(this);

            // Cancelling the file picker stops here before the setup dialog is shown. Cancelling
            // the setup dialog then also abandons the open.
            if (fileResult == null)
            {
                return;
            }
            var fileSetup = await new OpenFileSetupWindow(_viewModel.AppSettingsViewModel).ShowDialog<OpenFileSetupViewModel?>(this);
            if (fileSetup == null) return;

            // The extension is read from FileService after the open completes. The comparison is
            // case-sensitive, and only ".brf" routes the content to the braille-to-text editor.
            if (FileService.LastOpenedExtension == ".brf")
            {
                OpenBrailleToTextWindow(fileSetup: fileSetup, brailleInput: fileResult.Content, filePath: fileResult.FilePath, fileName: fileResult.FileName);
            }
            else
            {
                OpenTextToBrailleWindow(fileSetup: fileSetup, textInput: fileResult.Content, filePath: fileResult.FilePath, fileName: fileResult.FileName);
            }
        }

        private void OpenTextToBrailleWindow(LanguageSelectionViewModel? languageSelector = null, OpenFileSetupViewModel? fileSetup = null, string? textInput = null, string? filePath = null, string? fileName = null)
        {
            var settings = App.Services.GetRequiredService<SettingsViewModel>();
            var embosserSetupViewModel = App.Services.GetRequiredService<SetupEmbosserViewModel>();
            var headerViewModel = App.Services.GetRequiredService<HeaderViewModel>();
            var footerViewModel = App.Services.GetRequiredService<FooterViewModel>();
            var pageNumberingViewModel = App.Services.GetRequiredService<PageNumberingViewModel>();

            // A file-setup result is turned into a language selector only when none was given.
            // When both are given, the explicit selector wins and the setup's language is ignored.
            if (languageSelector == null && fileSetup != null)
            {
                languageSelector = new LanguageSelectionViewModel(settings)
                {
                    SelectedLanguage = fileSetup.SelectedLanguage,
                    SelectedType = "Text"
                };
            }

            if (languageSelector == null)
            {
                throw new ArgumentNullException(nameof(languageSelector),
                    "You must provide either a LanguageSelectionViewModel or a FileSetupViewModel.");
            }

            var viewModel = new TextToBrailleWindowViewModel(
                languageSelector, settings, embosserSetupViewModel, headerViewModel, footerViewModel, pageNumberingViewModel);

            // Path and name are recorded only for content that came from a file; a new document
            // leaves both unset.
            if (!string.IsNullOrEmpty(filePath))
            {
                viewModel.OpenedFilePath = filePath;
                viewModel.OpenedFileName = fileName;
            }

            // The editor is shown modeless, so several editors can be open at once alongside the
            // main window.
            var textToBrailleWindow = new TextToBrailleWindow(viewModel, textInput);
            textToBrailleWindow.Show();
        }

        private void OpenBrailleToTextWindow(LanguageSelectionViewModel? languageSelector = null, OpenFileSetupViewModel? fileSetup = null, string? brailleInput = null, string? filePath = null, string? fileName = null)
        {
            var settings = App.Services.GetRequiredService<SettingsViewModel>();
            var embosserSetupViewModel = App.Services.GetRequiredService<SetupEmbosserViewModel>();
            var headerViewModel = App.Services.GetRequiredService<HeaderViewModel>();
            var footerViewModel = App.Services.GetRequiredService<FooterViewModel>();
            var pageNumberingViewModel = App.Services.GetRequiredService<PageNumberingViewModel>();

            // Mirrors the text editor path, but the synthesized selector is marked as "Braille".
            if (languageSelector == null && fileSetup != null)
            {
                languageSelector = new LanguageSelectionViewModel(settings)
                {
                    SelectedLanguage = fileSetup.SelectedLanguage,
                    SelectedType = "Braille"
                };
            }

            if (languageSelector == null)
            {
                throw new ArgumentNullException(nameof(languageSelector),
                    "You must provide either a LanguageSelectionViewModel or a FileSetupViewModel.");
            }

            var viewModel = new BrailleToTextViewModel(
                languageSelector, settings, embosserSetupViewModel, headerViewModel, footerViewModel, pageNumberingViewModel);

            if (!string.IsNullOrEmpty(filePath))
            {
                viewModel.OpenedFilePath = filePath;
                viewModel.OpenedFileName = fileName;
            }

            var brailleToTextWindow = new BrailleToTextWindow(viewModel, brailleInput);
            brailleToTextWindow.Show();
        }

        private async void OnOpenSettings(object? sender, RoutedEventArgs e)
        {
            var settingsWindow = new SettingsWindow(_viewModel.AppSettingsViewModel);
            await settingsWindow.ShowDialog(this);
        }

        private async void OnOpenAppLanguageSelection(object? sender, RoutedEventArgs e)
        {
            // The dialog returns the chosen language code, or null when dismissed.
            var selectedLanguage = await new AppLanguageWindow(_viewModel.AppSettingsViewModel).ShowDialog<string?>(this);

            if (_viewModel != null && !string.IsNullOrEmpty(selectedLanguage))
            {
                _viewModel.LanguageSelector.SelectedLanguage = selectedLanguage;
            }
            else
            {
                // A dismissed or empty choice leaves the current language unchanged and only
                // writes a console message.
                Console.WriteLine("No language selected or returned from AppLanguageWindow");
            }
        }

        private async void OnOpenTextFontSettings(object? sender, RoutedEventArgs e)
        {
            var settingsWindow = new TextFontWindow(_viewModel.AppSettingsViewModel);
            await settingsWindow.ShowDialog(this);
        }

        private async void OnOpenSetupEmbosser(object? sender, RoutedEventArgs e)
        {
            // The current profile is passed in for editing. A null result means the dialog was
            // cancelled, and the existing profile is kept.
            var newProfile = await new SetupEmbosserWindow(_viewModel.SelectedEmbosserProfile)
                .ShowDialog<EmbosserProfile?>(this);

            if (newProfile != null)
            {
                _viewModel.SelectedEmbosserProfile = newProfile;
            }
        }

        private async void OnExit(object? sender, RoutedEventArgs e)
        {
            await ExitApplication();
        }

        private async void OnClosing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close is always cancelled first because the exit decision is made
            // asynchronously. If the user declines the prompt, the window simply stays open.
            e.Cancel = true;
            await ExitApplication();
        }

        private async Task ExitApplication()
        {
            // With editors open, the user must confirm and every editor must actually close before
            // the process exits; otherwise the method returns and the app keeps running.
            if (HasOpenChildWindows())
            {
                var confirmMessage = new ConfirmMessage("OpenFilesAlert", "ConfirmMessage");
                var result = await confirmMessage.ShowDialogAsync(this);

                if (result)
                {
                    if (await CloseAllChildWindowsAsync())
                    {
                        // Environment.Exit terminates the process directly, so the cancelled close
                        // does not need to be retried.
                        Environment.Exit(0);
                    }
                }
            }
            else
            {
                Environment.Exit(0);
            }
        }

        private async Task<bool> CloseAllChildWindowsAsync()
        {
            // The windows are copied to a list first so that closing them does not alter the
            // sequence being iterated.
            var windowsToClose = GetOpenWindows()
                .Where(w => w is TextToBrailleWindow || w is BrailleToTextWindow)
                .ToList();

            foreach (var window in windowsToClose)
            {
                window.Close();
            }

            // The short delay lets close requests finish before the recheck. Any editor still open
            // afterwards makes this return false, which stops the exit.
            await Task.Delay(100);

            return !HasOpenChildWindows();
        }

        private async void OnAbout(object? sender, RoutedEventArgs e)
        {
            var aboutWindow = new AboutWindow();
            await aboutWindow.ShowDialog(this);
        }

        private async void OnOpenBrailleTable(object? sender, RoutedEventArgs e)
        {
            var brailleTableView = new BrailleTableView();
            await brailleTableView.ShowDialog(this);
        }

        private async void OnOpenAbbreviationsGuide(object? sender, RoutedEventArgs e)
        {
            var abbreviationsGuideWindow = new AbbreviationsGuideWindow();
            await abbreviationsGuideWindow.ShowDialog(this);
        }

        private async void OnOpenUserGuide(object? sender, RoutedEventArgs e)
        {
            var userGuideWindow = new UserGuideWindow(_viewModel.AppSettingsViewModel);
            await userGuideWindow.ShowDialog(this);
        }

        private void OnSendFeedback(object? sender, RoutedEventArgs e)
        {
            var url = "https://product-site.example/#notes";

            try
            {
                // Each platform opens the page in its own way: shell execute on Windows, xdg-open
                // on Linux and open on macOS. On any other platform nothing happens.
                if (OperatingSystem.IsWindows())
                {
                    Process.Start(new ProcessStartInfo(url)
                    {
                        UseShellExecute = true
                    });
                }
                else if (OperatingSystem.IsLinux())
                {
                    Process.Start("xdg-open", url);
                }
                else if (OperatingSystem.IsMacOS())
                {
                    Process.Start("open", url);
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnCheckForUpdates(object? sender, RoutedEventArgs e)
        {
            string version = VersionHelper.GetApplicationVersion();
            // The running application version is added as a query parameter so the downloads page
            // can compare it.
            var url = $"https://product-site.example/?version={version}#downloads";

            try
            {
                if (OperatingSystem.IsWindows())
                {
                    Process.Start(new ProcessStartInfo(url)
                    {
                        UseShellExecute = true
                    });
                }
                else if (OperatingSystem.IsLinux())
                {
                    Process.Start("xdg-open", url);
                }
                else if (OperatingSystem.IsMacOS())
                {
                    Process.Start("open", url);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
