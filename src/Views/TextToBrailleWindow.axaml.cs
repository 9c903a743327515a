/*
 * Hosts the text-to-braille editing window: an AvaloniaEdit input editor bound through the view
 * model, a main menu wired to handlers, and a status line that tracks the caret. Most menu
 * handlers open a modal dialog owned by this window and copy any result back into the view model,
 * such as a header, footer, embosser profile or edited braille. New and Open build a fresh view
 * model from services in App.Services and show a separate text-to-braille or braille-to-text
 * window instead of reusing this one. Export and embossing read the view model's BrailleOutput and
 * pass it, with a paper layout, to the formatting and print services. Alt key state is tracked
 * across KeyDown and KeyUp so that a lone Alt press toggles the main menu.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using BraillePrinterApp.Controls;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using BraillePrinterApp.Services.Formatter;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AvaloniaEdit.Document;

namespace BraillePrinterApp.Views
{
    public partial class TextToBrailleWindow : Window
    {
        /// <summary>
        /// Set as DataContext for the XAML bindings; every handler reads and writes document state
        /// through it.
        /// </summary>
        private readonly TextToBrailleWindowViewModel _viewModel;
        /// <summary>
        /// Looked up by name in the constructor. Caret_PositionChanged writes to it, so the lookup
        /// must succeed before the caret can move.
        /// </summary>
        private TextBlock _statusTextBlock;

        /// <summary>
        /// Resolves the view model from App.Services, so the service container must already be
        /// built when this constructor runs.
        /// </summary>
        public TextToBrailleWindow()
            : this(App.Services.GetRequiredService<TextToBrailleWindowViewModel>())
        {
        }

        /// <summary>
        /// When textInput is not null it replaces the view model's InputText after DataContext is
        /// set, so the editor shows the loaded content. A null value keeps whatever the view model
        /// already holds.
        /// </summary>
        public TextToBrailleWindow(TextToBrailleWindowViewModel viewModel, string? textInput = null)
        {
            // Must run first, because InputEditor and the StatusText control only exist once the
            // XAML is loaded.
            InitializeComponent();

            _viewModel = viewModel;
            DataContext = _viewModel;
            if (textInput != null)
            {
                _viewModel.InputText = textInput;
            }

            InputEditor.TextArea.Caret.PositionChanged += Caret_PositionChanged;
            _statusTextBlock = this.FindControl<TextBlock>("StatusText");
            // PositionChanged does not fire until the caret moves, so the starting position is
            // written here.
            _statusTextBlock.Text = "Line 1 Column 1";
            ConfigureForLargeTexts();

            // Both handlers are needed. KeyDown records whether another key joined Alt, and KeyUp
            // acts on the release.
            KeyDown += TextToBrailleWindow_KeyDown;
            KeyUp += TextToBrailleWindow_KeyUp;
        }

        /// <summary>
        /// Turns off editor features that are not wanted for large documents, then ties word wrap
        /// and undo history size to the document length after every change.
        /// </summary>
        private void ConfigureForLargeTexts()
        {
            var editorOptions = InputEditor.TextArea.TextView.Options;

            editorOptions.AllowScrollBelowDocument = false;
            editorOptions.EnableHyperlinks = false;
            editorOptions.EnableEmailHyperlinks = false;
            editorOptions.AcceptsTab = false;

            // Runs on every edit. Word wrap is set only when it differs from the target. For
            // example, a paste that grows the text from 390000 to 410000 characters turns wrap
            // off, and deleting back down to 400000 turns it on again.
            InputEditor.TextChanged += (s, e) =>
            {
                var textLength = InputEditor.Document.TextLength;
                if (textLength > 400000 && InputEditor.WordWrap)
                {
                    InputEditor.WordWrap = false;
                }
                else if (textLength <= 400000 && !InputEditor.WordWrap)
                {
                    InputEditor.WordWrap = true;
                }

                // Above 500000 characters the undo history is capped at 20 steps. Nothing here
                // raises the cap again when the text shrinks.
                if (textLength > 500000)
                {
                    InputEditor.Document.UndoStack.SizeLimit = 20;
                }
            };
        }

        /// <summary>
        /// _isMenuOpen is set only by FocusMenuItem and cleared only by CloseAllMenus within this
        /// class. The two Alt flags are shared between KeyDown and KeyUp.
        /// </summary>
        private bool _isMenuOpen = false;
        private bool _altPressed = false;
        private bool _otherKeyPressed = false;

        /// <summary>
        /// Pressing Alt starts a fresh chord. Any other key pressed while Alt is held marks the
        /// chord as a shortcut. For example, with Alt, then F, then Alt released, _otherKeyPressed
        /// is true and KeyUp skips the menu toggle.
        /// </summary>
        private void TextToBrailleWindow_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                _altPressed = true;
                _otherKeyPressed = false;
            }
            else if (_altPressed)
            {
                _otherKeyPressed = true;
            }
        }

        /// <summary>
        /// Only an Alt release acts; releasing other keys does nothing here. A lone press closes
        /// all menus when one is recorded as open and opens the first item otherwise. Both flags
        /// reset and the event is marked handled whether or not the toggle ran.
        /// </summary>
        private void TextToBrailleWindow_KeyUp(object? sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                if (_altPressed && !_otherKeyPressed)
                {
                    if (_isMenuOpen)
                        CloseAllMenus();
                    else
                        FocusMenuItem(0);
                }

                _altPressed = false;
                _otherKeyPressed = false;
                e.Handled = true;
            }
        }

        private void FocusMenuItem(int index)
        {
            var menu = this.FindControl<Menu>("MainMenu");
            // menu?.Items.Count is null when the menu is not found, and a comparison of null with
            // index is false, so nothing happens. The same check skips indexes past the last item.
            if (menu?.Items.Count > index)
            {
                if (menu.Items[index] is MenuItem item)
                {
                    // The item takes focus, then its submenu opens, and only then is the menu
                    // recorded as open.
                    item.Focus();
                    item.IsSubMenuOpen = true;
                    _isMenuOpen = true;
                }
            }
        }

        /// <summary>
        /// Closes the submenus of the top-level items only, then moves focus back to the window.
        /// The flag is cleared even when the menu is not found.
        /// </summary>
        private void CloseAllMenus()
        {
            var menu = this.FindControl<Menu>("MainMenu");
            if (menu != null)
            {
                foreach (var item in menu.Items)
                {
                    if (item is MenuItem menuItem)
                    {
                        menuItem.IsSubMenuOpen = false;
                    }
                }
            }

            _isMenuOpen = false;
            this.Focus();
        }

        /// <summary>
        /// The dialog returns null on cancel. A SelectedType of "Text" opens an empty
        /// text-to-braille window, and any other value opens an empty braille-to-text window.
        /// </summary>
        private async void OnNewFile(object? sender, RoutedEventArgs e)
        {
            var languageWindow = new LanguageSelectionWindow(_viewModel.AppSettingsViewModel);
            var languageSelector = await languageWindow.ShowDialog<LanguageSelectionViewModel?>(this);
            if (languageSelector != null)
            {
                if (languageSelector.SelectedType == "Text")
                    OpenTextToBrailleWindow(languageSelector, null, null, null, null);
                else
                    OpenBrailleToTextWindow(languageSelector, null, null, null, null);
            }
        }

        /// <summary>
        /// A file is chosen first, then the setup dialog opens; cancelling either one stops without
        /// opening a window. The branch reads FileService.LastOpenedExtension after the open call,
        /// so only .brf files go to the braille-to-text window.
        /// </summary>
        private async void OnOpenFile(object? sender, RoutedEventArgs e)
        {
            var fileResult = await FileService.OpenTextFileAsync(this);

            if (fileResult == null)
                return;

            var setupWindow = new OpenFileSetupWindow(_viewModel.AppSettingsViewModel);
            var fileSetup = await setupWindow.ShowDialog<OpenFileSetupViewModel?>(this);
            if (fileSetup == null)
                return;

            if (FileService.LastOpenedExtension == ".brf")
                OpenBrailleToTextWindow(null, fileSetup, fileResult.Content, fileResult.FilePath, fileResult.FileName);
            else
                OpenTextToBrailleWindow(null, fileSetup, fileResult.Content, fileResult.FilePath, fileResult.FileName);
        }

        /// <summary>
        /// Needs a language selector or a file setup. Given only a setup, a selector is built from
        /// its language with type "Text"; given neither, it throws ArgumentNullException. Settings,
        /// embosser, header, footer and page numbering are resolved from App.Services and passed to
        /// the new view model.
        /// </summary>
        private void OpenTextToBrailleWindow(
            LanguageSelectionViewModel? languageSelector = null,
            OpenFileSetupViewModel? fileSetup = null,
            string? textInput = null,
            string? filePath = null,
            string? fileName = null)
        {
            var settings = App.Services.GetRequiredService<SettingsViewModel>();
            var embosser = App.Services.GetRequiredService<SetupEmbosserViewModel>();
            var header = App.Services.GetRequiredService<HeaderViewModel>();
            var footer = App.Services.GetRequiredService<FooterViewModel>();
            var pageNumbering = App.Services.GetRequiredService<PageNumberingViewModel>();
            if (languageSelector == null && fileSetup != null)
            {
                languageSelector = new LanguageSelectionViewModel(settings)
                {
                    SelectedLanguage = fileSetup.SelectedLanguage,
                    SelectedType = "Text"
                };
            }
            if (languageSelector == null)
                throw new ArgumentNullException(nameof(languageSelector), "You must provide either a LanguageSelectionViewModel or a FileSetupViewModel.");

            var viewModel = new TextToBrailleWindowViewModel(languageSelector, settings, embosser, header, footer, pageNumbering);

            // The path and name are stored only when a path exists, so an unsaved document keeps
            // them unset and the save handlers fall back to default names.
            if (!string.IsNullOrEmpty(filePath))
            {
                viewModel.OpenedFilePath = filePath;
                viewModel.OpenedFileName = fileName;
            }

            // Shown without a modal owner, so this window stays usable alongside the new one.
            var window = new TextToBrailleWindow(viewModel, textInput);
            window.Show();
        }

        /// <summary>
        /// Works the same way as OpenTextToBrailleWindow for the other direction. A selector built
        /// from the setup gets type "Braille", and the content reaches the new window as
        /// brailleInput.
        /// </summary>
        private void OpenBrailleToTextWindow(
            LanguageSelectionViewModel? languageSelector = null,
            OpenFileSetupViewModel? fileSetup = null,
            string? brailleInput = null,
            string? filePath = null,
            string? fileName = null)
        {
            var settings = App.Services.GetRequiredService<SettingsViewModel>();
            var embosser = App.Services.GetRequiredService<SetupEmbosserViewModel>();
            var header = App.Services.GetRequiredService<HeaderViewModel>();
            var footer = App.Services.GetRequiredService<FooterViewModel>();
            var pageNumbering = App.Services.GetRequiredService<PageNumberingViewModel>();

            if (languageSelector == null && fileSetup != null)
            {
                languageSelector = new LanguageSelectionViewModel(settings)
                {
                    SelectedLanguage = fileSetup.SelectedLanguage,
                    SelectedType = "Braille"
                };
            }

            if (languageSelector == null)
                throw new ArgumentNullException(nameof(languageSelector), "You must provide either a LanguageSelectionViewModel or a FileSetupViewModel.");

            var viewModel = new BrailleToTextViewModel(languageSelector, settings, embosser, header, footer, pageNumbering);

            if (!string.IsNullOrEmpty(filePath))
            {
                viewModel.OpenedFilePath = filePath;
                viewModel.OpenedFileName = fileName;
            }

            var window = new BrailleToTextWindow(viewModel, brailleInput);
            window.Show();
        }

        /// <summary>
        /// Passes the opened file's name and path so the save can target that file. With no opened
        /// name the default "text_input" is used, and a null InputText is saved as an empty string.
        /// </summary>
        private async void OnSaveTxt(object? sender, RoutedEventArgs e)
        {
            var textContent = _viewModel.InputText ?? string.Empty;
            var fileName = !string.IsNullOrEmpty(_viewModel.OpenedFileName) ? _viewModel.OpenedFileName : "text_input";
            await FileService.SaveFileAsync(textContent, fileName, "txt", this, _viewModel.OpenedFilePath);
        }

        /// <summary>
        /// Uses a fixed default name and a null path, so no opened file path is passed to the save.
        /// </summary>
        private async void OnSaveTxtFile(object? sender, RoutedEventArgs e)
        {
            var textContent = _viewModel.InputText ?? string.Empty;
            await FileService.SaveFileAsync(textContent, "input_txt", "txt", this, null);
        }
        /// <summary>
        /// Exports ASCII BRF with a fixed layout of 40 cells by 28 lines, with no top or binding
        /// margin, whatever the selected embosser profile says. Page numbering is passed as 0, and
        /// the header and footer as null.
        /// </summary>
        private async void OnExportBrf(object? sender, RoutedEventArgs e)
        {
            var brailleText = FormatAsciiDocument.ConvertToAsciiBrf(_viewModel.BrailleOutput ?? string.Empty);
            var layout = new ProfilePaperLayout
            {
                CharsPerLine = 40,
                LinesPerPage = 28,
                TopMarginInLines = 0,
                BindingMarginChars = 0,
            };
            // A null conversion result becomes an empty string before formatting.
            brailleText = brailleText ?? "";
            var formattedContent = BrailleDocumentFormatter.FormatAsciiBrfDocument(
                brailleText,
                layout,
                0,
                null,
                null
            );
            // Same naming rule as OnSaveTxt, with "braille_output" as the default.
            var fileName = !string.IsNullOrEmpty(_viewModel.OpenedFileName) ? _viewModel.OpenedFileName : "braille_output";

            await PrintService.SaveBrfFileAsync(
                this,
                fileName,
                formattedContent,
                _viewModel.OpenedFilePath);
        }

        /// <summary>
        /// Embossing needs a profile with a paper layout; otherwise an error dialog keyed
        /// "PaperLayoutMessage" is shown and nothing is sent. Cancelling the copies dialog, or
        /// asking for zero or fewer copies, also stops here.
        /// </summary>
        private async void OnSendToEmbosser(object? sender, RoutedEventArgs e)
        {
            var profile = _viewModel.SelectedEmbosserProfile;
            if (profile?.SelectedProfilePaperLayout == null)
            {
                var errorWindow = new ErrorMessage("PaperLayoutMessage");
                await errorWindow.ShowDialog(this);
                return;
            }
            var embossCopiesWindow = new EmbossCopiesWindow();
            var result = await embossCopiesWindow.ShowDialog<EmbossCopiesResult?>(this);
            if (result == null || result.NumberOfCopies <= 0)
                return;

            int numberOfCopies = result.NumberOfCopies;
            // StartPage and EndPage may be null and are passed on unchanged to the print service.
            int? startPage = result.StartPage;
            int? endPage = result.EndPage;

            var layout = profile.SelectedProfilePaperLayout;
            // Unlike BRF export, this passes the profile's own layout, its duplex mode (the type's
            // default when unset), the numbering mode, the output option and target, and the
            // header and footer braille.
            await PrintService.ExportBrfAndPrintAsync(
                this,
                _viewModel.BrailleOutput ?? string.Empty,
                layout,
                profile.DuplexMode.GetValueOrDefault(),
                _viewModel.PageNumberingViewModel.PageNumberingMode,
                numberOfCopies,
                (int)profile.OutputOption,
                profile.Type,
                startPage,
                endPage,
                profile.OutputFileName,
                profile.PrinterNameOrIp,
                _viewModel.HeaderViewModel.BrailleHeaderOutput,
                _viewModel.FooterViewModel.BrailleFooterOutput
            );
        }

        private async void OnOpenSettings(object? sender, RoutedEventArgs e)
        {
            var settingsWindow = new SettingsWindow(_viewModel.AppSettingsViewModel);
            await settingsWindow.ShowDialog(this);
        }

        /// <summary>
        /// The view model's ApplyChanges runs only when the dialog returns true; any other result
        /// leaves the changes unapplied.
        /// </summary>
        private async void OnOpenPageNumberingSettings(object? sender, RoutedEventArgs e)
        {
            if (_viewModel?.PageNumberingViewModel == null) return;
            var window = new PageNumberingWindow(_viewModel.PageNumberingViewModel);
            var result = await window.ShowDialog<bool>(this);

            if (result)
            {
                _viewModel.PageNumberingViewModel.ApplyChanges();
            }
        }

        private async void OnOpenHeaderSettings(object? sender, RoutedEventArgs e)
        {
            // Only the braille header output is copied back from the returned model. A cancelled
            // dialog returns null and changes nothing.
            // The shared header is translated in this document's language.
            App.Services.GetRequiredService<LanguageSelectionViewModel>().SelectedLanguage = _viewModel.LanguageSelector.SelectedLanguage;
            var updatedModel = await new HeaderWindow(_viewModel.HeaderViewModel).ShowDialog<HeaderViewModel>(this);
            if (updatedModel != null)
            {
                _viewModel.HeaderViewModel.BrailleHeaderOutput = updatedModel.BrailleHeaderOutput;
            }
        }

        private async void OnOpenFooterSettings(object? sender, RoutedEventArgs e)
        {
            // The shared footer is translated in this document's language.
            App.Services.GetRequiredService<LanguageSelectionViewModel>().SelectedLanguage = _viewModel.LanguageSelector.SelectedLanguage;
            var updatedModel = await new FooterWindow(_viewModel.FooterViewModel).ShowDialog<FooterViewModel>(this);
            if (updatedModel != null)
            {
                _viewModel.FooterViewModel.BrailleFooterOutput = updatedModel.BrailleFooterOutput;
            }
        }

        /// <summary>
        /// A null or empty result is only written to the console. Otherwise the returned value
        /// becomes the SelectedLanguage of this document's language selector.
        /// </summary>
        private async void OnOpenAppLanguageSelection(object? sender, RoutedEventArgs e)
        {
            var selectedLanguage = await new AppLanguageWindow(_viewModel.AppSettingsViewModel).ShowDialog<string?>(this);

            if (_viewModel != null && !string.IsNullOrEmpty(selectedLanguage))
            {
                _viewModel.LanguageSelector.SelectedLanguage = selectedLanguage;
            }
            else
            {
                Console.WriteLine("No language selected or returned from AppLanguageWindow");
            }
        }
        
        private async void OnOpenTextFontSettings(object? sender, RoutedEventArgs e)
        {
            var settingsWindow = new TextFontWindow(_viewModel.AppSettingsViewModel);
            await settingsWindow.ShowDialog(this);
        }

        /// <summary>
        /// The dialog starts from the current profile, and a null result keeps that profile.
        /// </summary>
        private async void OnOpenSetupEmbosser(object? sender, RoutedEventArgs e)
        {
            var profile = await new SetupEmbosserWindow(_viewModel.SelectedEmbosserProfile).ShowDialog<EmbosserProfile?>(this);
            if (profile != null)
            {
                _viewModel.SelectedEmbosserProfile = profile;
            }
        }

        /// <summary>
        /// Undo and redo run only when the editor reports that a step is available.
        /// </summary>
        private void OnUndo(object? sender, RoutedEventArgs e)
        {
            if (InputEditor.CanUndo)
            {
                InputEditor.Undo();
            }
        }

        private void OnRedo(object? sender, RoutedEventArgs e)
        {
            if (InputEditor.CanRedo)
            {
                InputEditor.Redo();
            }
        }

        private void OnCopy(object? sender, RoutedEventArgs e)
        {
            InputEditor.Copy();
        }

        /// <summary>
        /// Paste and cut do nothing while IsEditBrailleOutputEnabled is true; copy and select-all
        /// are not gated.
        /// </summary>
        private void OnPaste(object? sender, RoutedEventArgs e)
        {
            if (_viewModel.IsEditBrailleOutputEnabled)
                return;

            InputEditor.Paste();
        }

        private void OnCut(object? sender, RoutedEventArgs e)
        {
            if (_viewModel.IsEditBrailleOutputEnabled)
                return;

            InputEditor.Cut();
        }

        /// <summary>
        /// Wrapping the clear in one undo group lets a single undo bring back the whole text.
        /// InputText is also reset directly on the view model.
        /// </summary>
        private void OnClear(object? sender, RoutedEventArgs e)
        {
            var doc = InputEditor.Document;
            doc.UndoStack.StartUndoGroup();
            doc.Text = string.Empty;
            doc.UndoStack.EndUndoGroup();

            _viewModel.InputText = string.Empty;

        }

        private void OnSelectAll(object? sender, RoutedEventArgs e)
        {
            InputEditor.SelectAll();
        }

        /// <summary>
        /// Cycles the case of the selection, or of the whole text when nothing is selected. All
        /// lowercase becomes title case, title case becomes uppercase, all uppercase becomes
        /// lowercase, and mixed case becomes title case. Non-letters are ignored in the checks, so
        /// "abc 12" counts as lowercase and becomes title case.
        /// </summary>
        private void OnChangeCase(object? sender, RoutedEventArgs e)
        {
            if (InputEditor == null || string.IsNullOrWhiteSpace(InputEditor.Text))
                return;

            bool hasSelection = InputEditor.SelectionLength > 0;

            string textToChange = hasSelection
                ? InputEditor.SelectedText
                : InputEditor.Text;

            if (string.IsNullOrEmpty(textToChange))
                return;

            string newText;

            // The lowercase test comes first, so text with no letters at all also goes to
            // ToTitleCase.
            if (textToChange.All(c => !char.IsLetter(c) || char.IsLower(c)))
                newText = DocumentService.ToTitleCase(textToChange);
            else if (DocumentService.IsTitleCase(textToChange))
                newText = textToChange.ToUpperInvariant();
            else if (textToChange.All(c => !char.IsLetter(c) || char.IsUpper(c)))
                newText = textToChange.ToLowerInvariant();
            else
                newText = DocumentService.ToTitleCase(textToChange);

            // BeginUpdate and EndUpdate batch the change. With a selection, only that range is
            // replaced and then reselected with the new length; otherwise the whole document text
            // is replaced.
            InputEditor.Document.BeginUpdate();
            if (hasSelection)
            {
                int start = InputEditor.SelectionStart;
                int length = InputEditor.SelectionLength;
                InputEditor.Document.Replace(start, length, newText);
                InputEditor.Select(start, newText.Length);
            }
            else
            {
                InputEditor.Document.Text = newText;
            }
            InputEditor.Document.EndUpdate();
        }

        private void OnExit(object? sender, RoutedEventArgs e)
        {
            // Closing the main window exits the program, after asking while editors are open.
            // Close below shuts only this window.
            Services.App.GetTopLevelWindow()?.Close();
        }

        /// <summary>
        /// Closes only this window.
        /// </summary>
        private void OnClose(object? sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Normalizes the braille output and breaks it into lines at the profile's chars per line,
        /// or 40 when there is no profile or layout, before handing it to the editor dialog. A
        /// non-null result replaces both BrailleOutput and InputText, with null fields becoming
        /// empty strings.
        /// </summary>
        private async void OnOpenBrailleEditor(object? sender, RoutedEventArgs e)
        {

            string brailleText = _viewModel.BrailleOutput ?? string.Empty;

            brailleText = BrailleDocumentFormatterUtils.NormalizeAsciiBraille(brailleText);

            var lines = BrailleDocumentFormatterUtils.BreakTextIntoLines(
                brailleText,
                _viewModel.SelectedEmbosserProfile?.SelectedProfilePaperLayout?.CharsPerLine ?? 40
            );

            brailleText = string.Join(Environment.NewLine, lines);

            var editBrailleViewModel = new EditBrailleViewModel(
                _viewModel.AppSettingsViewModel,
                _viewModel.LanguageSelector
            )
            {
                BrailleOutputEdit = brailleText,
                CharPerLine = _viewModel.SelectedEmbosserProfile?.SelectedProfilePaperLayout?.CharsPerLine ?? 40
            };

            var window = new EditBrailleWindow(editBrailleViewModel);
            var editResult = await window.ShowDialog<BrailleEditResult?>(this);

            if (editResult != null)
            {
                _viewModel.BrailleOutput = editResult.BrailleOutput ?? string.Empty;
                _viewModel.InputText = editResult.TranslatedText ?? string.Empty;
            }
        }

        /// <summary>
        /// The find and replace dialogs are given the editor itself and work on it directly.
        /// </summary>
        private async void OnFind(object? sender, RoutedEventArgs e)
        {
            var findWindow = new TextFindWindow(InputEditor, _viewModel.AppSettingsViewModel);
            await findWindow.ShowDialog(this);
        }

        private async void OnReplace(object? sender, RoutedEventArgs e)
        {
            var findWindow = new TextReplaceWindow(InputEditor, _viewModel.AppSettingsViewModel);
            await findWindow.ShowDialog(this);
        }

        private async void OnAbout(object? sender, RoutedEventArgs e)
        {
            var aboutWindow = new AboutWindow();
            await aboutWindow.ShowDialog(this);
        }

        private async void OnOpenBrailleTable(object? sender, RoutedEventArgs e)
        {
            var tableWindow = new BrailleTableView();
            await tableWindow.ShowDialog(this);
        }

        private async void OnOpenAbbreviationsGuide(object? sender, RoutedEventArgs e)
        {
            var dialog = new AbbreviationsGuideWindow();
            await dialog.ShowDialog(this);
        }

        private async void OnOpenUserGuide(object? sender, RoutedEventArgs e)
        {
            var dialog = new UserGuideWindow(_viewModel.AppSettingsViewModel);
            await dialog.ShowDialog(this);
        }

        /// <summary>
        /// Opens the feedback page with the platform's launcher: shell execute on Windows, xdg-open
        /// on Linux, and open on macOS. On any other platform nothing runs, and launch exceptions
        /// are caught and dropped.
        /// </summary>
        private void OnSendFeedback(object? sender, RoutedEventArgs e)
        {
            string url = "https://printer-vendor.example/#notes";

            try
            {
                if (OperatingSystem.IsWindows())
                {
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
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
            catch (Exception ) { }
        }
        /// <summary>
        /// Each search dialog receives the input editor itself.
        /// </summary>
        private async void OnOpenQuranSearch(object? sender, RoutedEventArgs e)
        {
            var dialog = new QuranSearchWindow(InputEditor);
            await dialog.ShowDialog(this);
        }

        private async void OnOpenQuranSearchTashkel(object? sender, RoutedEventArgs e)
        {
            var dialog = new QuranSearchTashkeelWindow(InputEditor);
            await dialog.ShowDialog(this);
        }
        /// <summary>
        /// Shows the caret's line and column as the editor reports them, both starting at 1.
        /// </summary>
        private void Caret_PositionChanged(object? sender, EventArgs e)
        {
            _statusTextBlock.Text = $"Line {InputEditor.TextArea.Caret.Line} Column {InputEditor.TextArea.Caret.Column}";
        }
        /// <summary>
        /// Launches in the same way as OnSendFeedback, with the local application version added to
        /// the page address as a query value.
        /// </summary>
        private void OnCheckForUpdates(object? sender, RoutedEventArgs e)
        {
            string localVersion = VersionHelper.GetApplicationVersion();
            string url = $"https://printer-vendor.example/?version={localVersion}#downloads";
            try
            {
                if (OperatingSystem.IsWindows())
                {
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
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
            catch (Exception) { }

        }
    }
}
