/*
 * Handles input and commands for the braille-to-text window. The braille editor accepts only six
 * chord keys plus Space, Backspace and Enter, and it builds one Unicode braille character from
 * each chord once the chord's last key is released. Inserts, backspaces, pastes and clears done
 * here copy the editor text into the view model's BrailleInput. Menu handlers open modal dialogs
 * over this window, create further editor windows whose view models are assembled from the service
 * container, and pass the braille text to the file and print services. A lone Alt press made
 * outside the editor opens or closes the main menu.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Input;
using AvaloniaEdit.Document;
using AvaloniaEdit.Folding;
using AvaloniaEdit.Search;
using AvaloniaEdit.Utils;
using BraillePrinterApp.Helpers;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using BraillePrinterApp.Services.Formatter;
using BraillePrinterApp.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;
using static System.Runtime.CompilerServices.RuntimeHelpers;

namespace BraillePrinterApp.Views
{
    public partial class BrailleToTextWindow : Window
    {
        /// <summary>
        /// The same object is the DataContext, so the layout's bindings and these handlers read and
        /// write one shared view model.
        /// </summary>
        private readonly BrailleToTextViewModel _viewModel;

        /// <summary>
        /// Points at the StatusText control that the layout registers; Caret_PositionChanged
        /// rewrites its text.
        /// </summary>
        private TextBlock _statusTextBlock;
        /// <summary>
        /// Set when the Alt toggle opens the first menu and cleared by CloseAllMenus; it decides
        /// which of the two the next lone Alt does.
        /// </summary>
        private bool _isMenuOpen = false;
        /// <summary>
        /// Together with _otherKeyPressed, tells a lone Alt tap apart from an Alt combination such
        /// as Alt+F.
        /// </summary>
        private bool _altPressed = false;
        private bool _otherKeyPressed = false;

        /// <summary>
        /// Resolves the view model from App.Services; GetRequiredService throws if none is
        /// registered.
        /// </summary>
        public BrailleToTextWindow() : this(App.Services.GetRequiredService<BrailleToTextViewModel>()) { }

        // Customize this mapping as per your Braille keyboard layout
        private readonly Dictionary<Key, int> keyToDot = new Dictionary<Key, int>
        {
            { Key.F,      1 },
            { Key.D,      2 },
            { Key.S,      3 },
            { Key.J,      4 },
            { Key.K,      5 },
            { Key.L,      6 }
        };

        /// <summary>
        /// currentlyPressed holds the dot keys that are down right now, while chordKeys keeps every
        /// dot key pressed since the last emitted character. A key released early therefore still
        /// counts: pressing F, pressing J, releasing F and then releasing J gives one character
        /// with dots 1 and 4.
        /// </summary>
        private readonly HashSet<Key> currentlyPressed = new HashSet<Key>();
        private readonly HashSet<Key> chordKeys = new HashSet<Key>(); // Track keys pressed in this chord

        public BrailleToTextWindow(BrailleToTextViewModel viewModel, string? brailleInput = null)
        {
            // Runs first, because the editor, menu and status controls used below are created
            // there.
            InitializeComponent();

            _viewModel = viewModel;

            DataContext = _viewModel;

            if (brailleInput != null)
            {
                // The text is set on both the editor and the view model, so the two start out
                // equal.
                BrailleOutputTextBlock.Text = brailleInput;
                _viewModel.BrailleInput = brailleInput;
            }

            // Prevent the editors from inserting tab characters
            BrailleOutputTextBlock.TextArea.TextView.Options.AcceptsTab = false;
            TextOutputTextBlock.TextArea.TextView.Options.AcceptsTab = false;

            BrailleOutputTextBlock.TextArea.Caret.PositionChanged += Caret_PositionChanged;
            _statusTextBlock = this.FindControl<TextBlock>("StatusText");
            _statusTextBlock.Text = $"Line 1 Column 1";


            // Handle ALT key for menu access
            this.KeyDown += BrailleToTextWindow_KeyDown!;
            // Both window handlers are added without handledEventsToo, so key events that the
            // braille editor has already marked handled never reach them.
            this.KeyUp += BrailleToTextWindow_KeyUp!;
        }

        /// <summary>
        /// When the braille editor has focus this returns at once, so the Alt state below is only
        /// tracked for keys typed elsewhere in the window.
        /// </summary>
        private void BrailleToTextWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (BrailleOutputTextBlock.IsFocused)
                return; // do not consume chord keys

            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                _altPressed = true;
                _otherKeyPressed = false;
            }
            else if (_altPressed)
            {
                // Any key pressed while Alt is held marks a combination, so releasing Alt
                // afterwards leaves the menu alone.
                _otherKeyPressed = true;
            }
        }

        private void BrailleToTextWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (BrailleOutputTextBlock.IsFocused)
                return; // let editor handle it

            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                // Only a lone Alt tap toggles the menu: it opens the first top-level menu when
                // closed and closes all menus when open. Handled stops the release from going on
                // to other handlers.
                if (_altPressed && !_otherKeyPressed)
                {
                    if (_isMenuOpen)
                        CloseAllMenus();
                    else
                        FocusMenuItem(0);

                    e.Handled = true;
                }
                // Both flags are reset on every Alt release, whether or not the menu was toggled.
                _altPressed = false;
                _otherKeyPressed = false;
            }
        }

        /// <summary>
        /// Index 0 is the first menu added in the layout, the File menu. If the menu is not found
        /// or the index is out of range, nothing opens and _isMenuOpen keeps its value.
        /// </summary>
        private void FocusMenuItem(int index)
        {
            var menu = this.FindControl<Menu>("MainMenu");
            if (menu?.Items.Count > index)
            {
                if (menu.Items[index] is MenuItem mi)
                {
                    mi.Focus();
                    mi.IsSubMenuOpen = true;
                    _isMenuOpen = true;
                }
            }
        }

        /// <summary>
        /// _isMenuOpen is cleared even when the menu cannot be found, and focus goes back to the
        /// window itself.
        /// </summary>
        private void CloseAllMenus()
        {
            var menu = this.FindControl<Menu>("MainMenu");
            if (menu != null)
            {
                foreach (var item in menu.Items)
                {
                    if (item is MenuItem mi)
                        mi.IsSubMenuOpen = false;
                }
            }
            _isMenuOpen = false;
            this.Focus();


        }

        /// <summary>
        /// Keys are filtered here before the editor's own handling can act on them. Dot keys only
        /// record a chord on press, while Space and Backspace act at once.
        /// </summary>
        private void BrailleOutputTextBlock_KeyDown(object sender, KeyEventArgs e)
        {            

            // Tab and Alt are left unhandled so that they continue on to other handlers.
            if (e.Key == Key.Tab)
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                e.Handled = false;
                return;
            }
            // Enter is on this list but has no branch below, so it leaves the method unhandled and
            // the editor's own key handling can act on it.
            var allowedKeys = new HashSet<Key> { Key.F, Key.D, Key.S, Key.J, Key.K, Key.L, Key.Space, Key.Back, Key.Enter };

            // Any key not on the list, letters and digits included, is marked handled and goes no
            // further.
            if (!allowedKeys.Contains(e.Key))
            {
                e.Handled = true; // Block other keys
                return;
            }

            // Key repeat sends further KeyDown events for a key that is held. They are handled
            // too, and adding a key that is already in the sets changes nothing.
            if (keyToDot.ContainsKey(e.Key))
            {
                // Nothing is emitted on press; the character is produced in the KeyUp handler once
                // every dot key is up again.
                currentlyPressed.Add(e.Key);
                chordKeys.Add(e.Key); // Track for chord handling
                e.Handled = true;
                return;
            }

            // Backspace and Space are not part of chords. A Space pressed while dot keys are still
            // held is inserted before that chord's character.
            if (e.Key == Key.Back)
            {
                HandleBackspace();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Space)
            {
                AppendBrailleChar(' ');
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Only dot keys are acted on here; the release of Space, Backspace or Enter changes
        /// nothing.
        /// </summary>
        private void BrailleOutputTextBlock_KeyUp(object sender, KeyEventArgs e)
        {            
            if (e.Key == Key.Tab)
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
            {
                e.Handled = false;
                return;
            }
            if (keyToDot.ContainsKey(e.Key))
            {
                e.Handled = true;
                currentlyPressed.Remove(e.Key);

                // Only output the chord when ALL keys are released
                if (currentlyPressed.Count == 0 && chordKeys.Count > 0)
                {
                    int value = CalculateBrailleDotValue(chordKeys);
                    // U+2800 starts the Unicode Braille Patterns block, where bit n−1 of the
                    // offset raises dot n. Six dots give offsets 0 to 63; for example, F with J
                    // gives 9 and the character U+2809.
                    char brailleChar = (char)(0x2800 + value);
                    AppendBrailleChar(brailleChar);
                    chordKeys.Clear(); // Ready for next chord
                }
            }
        }

        /// <summary>
        /// Each mapped key sets one bit: dot 1 adds 1, dot 2 adds 2 and dot 6 adds 32, so F, D and
        /// S together give 7. Keys that are not in keyToDot add nothing, and an empty set gives 0.
        /// </summary>
        private int CalculateBrailleDotValue(IEnumerable<Key> pressedKeys)
        {
            int value = 0;
            foreach (var key in pressedKeys)
            {
                if (keyToDot.TryGetValue(key, out int dot))
                {
                    value |= (1 << (dot - 1));
                }
            }
            return value;
        }

        private void AppendBrailleChar(char c)
        {
            if (BrailleOutputTextBlock != null)
            {
                // Insertion at the caret and the hard wrapping are done by BrailleEditorHelper;
                // the view model is then synced from the editor's full text.
                BrailleEditorHelper.InsertBrailleCharWithWrap(BrailleOutputTextBlock, c);
                _viewModel.BrailleInput = BrailleOutputTextBlock!.Text;
            }
        }

        private void HandleBackspace()
        {
            // Backspace removes the character before the caret in the editor, and the view model
            // is synced from the editor as after an insert. At the start nothing is removed.
            if (BrailleOutputTextBlock.CaretOffset > 0)
            {
                BrailleOutputTextBlock.Document.Remove(BrailleOutputTextBlock.CaretOffset - 1, 1);
                _viewModel.BrailleInput = BrailleOutputTextBlock.Text;
            }
        }

        private void BrailleOutputTextBlock_PointerPressed(object? sender, PointerEventArgs e)
        {
            BrailleOutputTextBlock.Focus();
            e.Handled = false; 
        }

        /// <summary>
        /// Cancelling the dialog returns null and nothing happens. A SelectedType of "Text" opens a
        /// text-to-braille window, any other value opens another braille window, and this window
        /// stays open in both cases.
        /// </summary>
        private async void OnNewFile(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var setupWindow = new LanguageSelectionWindow(_viewModel.AppSettingsViewModel);
            var result = await setupWindow.ShowDialog<LanguageSelectionViewModel?>(this);
            if (result != null)
            {
                if (result.SelectedType == "Text")
                {
                    OpenTextToBrailleWindow(languageSelector: result);
                }
                else
                {
                    OpenBrailleToTextWindow(languageSelector: result);
                }
            }


        }

        private async void OnOpenFile(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Cancelling the file picker or the setup dialog ends the command without opening a
            // window.
            var fileResult = await FileService.OpenTextFileAsync(this);
            if (fileResult == null)
                return;

            var setupWindow = new OpenFileSetupWindow(_viewModel.AppSettingsViewModel);
            var result = await setupWindow.ShowDialog<OpenFileSetupViewModel?>(this);
            if (result == null)
                return;

            // LastOpenedExtension is static state set by the open call above, so this test must
            // come after OpenTextFileAsync. The comparison is ordinal, so only ".brf" exactly, as
            // reported, takes the braille branch.
            if (FileService.LastOpenedExtension == ".brf")
            {
                OpenBrailleToTextWindow(fileSetup: result, brailleInput: fileResult.Content, filePath: fileResult.FilePath, fileName: fileResult.FileName);
            }
            else
            {
                OpenTextToBrailleWindow(fileSetup: result, textInput: fileResult.Content, filePath: fileResult.FilePath, fileName: fileResult.FileName);
            }
        }


        /// <summary>
        /// A given languageSelector takes precedence. Otherwise one is built from the file setup's
        /// language with type "Text", and if neither is given an ArgumentNullException is thrown.
        /// The file path and name are copied only when the path is not empty.
        /// </summary>
        private void OpenTextToBrailleWindow(
            LanguageSelectionViewModel? languageSelector = null,
            OpenFileSetupViewModel? fileSetup = null,
            string? textInput = null,
            string? filePath = null,
            string? fileName = null)
        {
            var appSettings = App.Services.GetRequiredService<SettingsViewModel>();
            var embosser = App.Services.GetRequiredService<SetupEmbosserViewModel>();
            var header = App.Services.GetRequiredService<HeaderViewModel>();
            var footer = App.Services.GetRequiredService<FooterViewModel>();
            var pageNumbering = App.Services.GetRequiredService<PageNumberingViewModel>();

            if (languageSelector == null && fileSetup != null)
            {
                languageSelector = new LanguageSelectionViewModel(appSettings!)
                {
                    SelectedLanguage = fileSetup.SelectedLanguage,
                    SelectedType = "Text"
                };
            }
            if (languageSelector == null)
                throw new ArgumentNullException(nameof(languageSelector), "You must provide either a LanguageSelectionViewModel or a FileSetupViewModel.");

            var viewModel = new TextToBrailleWindowViewModel(
                languageSelector,
                appSettings!,
                embosser!,
                header!,
                footer!,
                pageNumbering!
            );

            if (!string.IsNullOrEmpty(filePath))
            {
                viewModel.OpenedFilePath = filePath;
                viewModel.OpenedFileName = fileName;
            }

            var window = new TextToBrailleWindow(viewModel, textInput);
            window.Show();
        }

        /// <summary>
        /// Mirrors OpenTextToBrailleWindow but builds a BrailleToTextViewModel with type "Braille",
        /// and the new window receives brailleInput as its starting text.
        /// </summary>
        private void OpenBrailleToTextWindow(
            LanguageSelectionViewModel? languageSelector = null,
            OpenFileSetupViewModel? fileSetup = null,
            string? brailleInput = null,
            string? filePath = null,
            string? fileName = null)
        {
            var appSettings = App.Services.GetRequiredService<SettingsViewModel>();
            var embosser = App.Services.GetRequiredService<SetupEmbosserViewModel>();
            var header = App.Services.GetRequiredService<HeaderViewModel>();
            var footer = App.Services.GetRequiredService<FooterViewModel>();
            var pageNumbering = App.Services.GetRequiredService<PageNumberingViewModel>();

            if (languageSelector == null && fileSetup != null)
            {
                languageSelector = new LanguageSelectionViewModel(appSettings!)
                {
                    SelectedLanguage = fileSetup.SelectedLanguage,
                    SelectedType = "Braille"
                };
            }
            if (languageSelector == null)
                throw new ArgumentNullException(nameof(languageSelector), "You must provide either a LanguageSelectionViewModel or a FileSetupViewModel.");

            var viewModel = new BrailleToTextViewModel(
                languageSelector,
                appSettings!,
                embosser!,
                header!,
                footer!,
                pageNumbering!
            );

            if (!string.IsNullOrEmpty(filePath))
            {
                viewModel.OpenedFilePath = filePath;
                viewModel.OpenedFileName = fileName;
            }

            var newWindow = new BrailleToTextWindow(viewModel, brailleInput);
            newWindow.Show();
        }











        // --- File Save/Print/Settings ---
        private async void OnSaveTxtFile(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // A null OutputText is saved as an empty string, and the suggested name is
            // "output_txt" with the "txt" extension.
            await FileService.SaveFileAsync(_viewModel.OutputText ?? "", "output_txt", "txt", this);
        }

        private async void OnSaveBrf(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {

            // A null BrailleInput is converted as empty, and a null result from ConvertToAsciiBrf
            // is treated as empty as well.
            var asciiBrf = FormatAsciiDocument.ConvertToAsciiBrf(_viewModel.BrailleInput ?? "");
            if (asciiBrf == null)
            {
                asciiBrf = "";
            }
            // Pagination uses this fixed layout of 40 cells per line, 28 lines per page and no
            // margins, and not the embosser profile's layout.
            var layout = new ProfilePaperLayout
            {
                CharsPerLine = 40,
                LinesPerPage = 28,
                TopMarginInLines = 0,
                BindingMarginChars = 0
            };
            string brfData = BrailleDocumentFormatter.FormatAsciiBrfDocument(asciiBrf, layout, 0, null, null);

            // Saving reuses the opened file's name and path when a file was opened; otherwise
            // "braille_output" is suggested.
            string filename = !string.IsNullOrEmpty(_viewModel.OpenedFileName)
                ? _viewModel.OpenedFileName
                : "braille_output";


            await PrintService.SaveBrfFileAsync(
                this,
                filename,
                brfData,
                _viewModel.OpenedFilePath
            );
        }

        /// <summary>
        /// Formats exactly as OnSaveBrf does but always suggests "braille_output" and passes no
        /// path, so the save starts fresh each time.
        /// </summary>
        private async void OnExportBrf(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {

            var asciiBrf = FormatAsciiDocument.ConvertToAsciiBrf(_viewModel.BrailleInput ?? "");
            if (asciiBrf == null)
            {
                asciiBrf = "";
            }
            var layout = new ProfilePaperLayout
            {
                CharsPerLine = 40,
                LinesPerPage = 28,
                TopMarginInLines = 0,
                BindingMarginChars = 0
            };
            string brfData = BrailleDocumentFormatter.FormatAsciiBrfDocument(asciiBrf, layout, 0, null, null);

            await PrintService.SaveBrfFileAsync(this, "braille_output", brfData);
        }

        private async void OnSendToEmbosser(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            

            var profile = _viewModel.SelectedEmbosserProfile;
            // Embossing needs a profile with a paper layout; without one, an error dialog is shown
            // and nothing is sent.
            if (profile == null || profile.SelectedProfilePaperLayout == null)
            {
                var errorDialog = new ErrorMessage("PaperLayoutMessage");
                await errorDialog.ShowDialog(this);
                return;
            }

            var embossCopiesDialog = new EmbossCopiesWindow();
            var embossResult = await embossCopiesDialog.ShowDialog<EmbossCopiesResult?>(this);

            // Cancelling the copies dialog, or asking for zero or fewer copies, ends the command
            // here.
            if (embossResult == null || embossResult.NumberOfCopies <= 0)
                return;

            var numberOfCopies = embossResult.NumberOfCopies;
            var startPage = embossResult.StartPage;
            var endPage = embossResult.EndPage;

            ProfilePaperLayout profilePaperLayout = profile.SelectedProfilePaperLayout;

            // Unlike the BRF save, this uses the profile's own paper layout. A null DuplexMode
            // counts as single-sided, and the header and footer text come from their view models.
            await PrintService.ExportBrfAndPrintAsync(
                this,
                brailleContent: _viewModel.BrailleInput ?? "",
                layout: profilePaperLayout,
                isDoubleSided: profile.DuplexMode.GetValueOrDefault(),
                pageNumberingMode: _viewModel.PageNumberingViewModel.PageNumberingMode,
                numberOfCopies: numberOfCopies,
                outputOption: (int)profile.OutputOption,
                embosserType: profile.Type,
                startPage: startPage,
                endPage: endPage,
                fileName: profile.OutputFileName,
                printerName: profile.PrinterNameOrIp,
                header: _viewModel.HeaderViewModel.BrailleHeaderOutput,
                footer: _viewModel.FooterViewModel.BrailleFooterOutput
            );
        }

        // --- Settings / Dialogs ---
        private async void OnOpenSettings(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            
            var dialog = new SettingsWindow(_viewModel.AppSettingsViewModel);
            await dialog.ShowDialog(this);
        }

        private async void OnOpenPageNumberingSettings(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // The dialog edits the shared PageNumberingViewModel, and ApplyChanges runs only when
            // the dialog returns true. ShowDialog<bool> yields false if the window closes without
            // a result.
            if (_viewModel?.PageNumberingViewModel == null)
                return;

            var dialog = new PageNumberingWindow(_viewModel.PageNumberingViewModel);
            var result = await dialog.ShowDialog<bool>(this);

            if (result)
            {
                _viewModel.PageNumberingViewModel.ApplyChanges();
            }
        }

        private async void OnOpenHeaderSettings(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            

            // The shared header is translated in this document's language.
            App.Services.GetRequiredService<LanguageSelectionViewModel>().SelectedLanguage = _viewModel.LanguageSelector.SelectedLanguage;
            var dialog = new HeaderWindow(_viewModel.HeaderViewModel);
            var result = await dialog.ShowDialog<HeaderViewModel?>(this);

            // Only BrailleHeaderOutput is copied back from the returned view model; a null result
            // leaves the header unchanged.
            if (result != null)
            {
                _viewModel.HeaderViewModel.BrailleHeaderOutput = result.BrailleHeaderOutput;
            }
        }

        private async void OnOpenFooterSettings(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            

            // The shared footer is translated in this document's language.
            App.Services.GetRequiredService<LanguageSelectionViewModel>().SelectedLanguage = _viewModel.LanguageSelector.SelectedLanguage;
            var dialog = new FooterWindow(_viewModel.FooterViewModel);
            var result = await dialog.ShowDialog<FooterViewModel?>(this);

            // Only BrailleFooterOutput is copied back from the returned view model; a null result
            // leaves the footer unchanged.
            if (result != null)
            {
                _viewModel.FooterViewModel.BrailleFooterOutput = result.BrailleFooterOutput;
            }
        }

        private async void OnOpenAppLanguageSelection(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
     
            var dialog = new AppLanguageWindow(_viewModel.AppSettingsViewModel);
            var result = await dialog.ShowDialog<string?>(this);

            // A non-empty result becomes this document's selected language; a null or empty result
            // only writes a console message.
            if (_viewModel != null && !string.IsNullOrEmpty(result))
            {
                _viewModel.LanguageSelector.SelectedLanguage = result;
            }
            else
            {
                Console.WriteLine("No language selected or returned from AppLanguageWindow");
            }
        }

        // For TextFontWindow
        private async void OnOpenTextFontSettings(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            
            var dialog = new TextFontWindow(_viewModel.AppSettingsViewModel);
            await dialog.ShowDialog(this);
        }

        private async void OnOpenSetupEmbosser(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            
            var dialog = new SetupEmbosserWindow(_viewModel.SelectedEmbosserProfile);
            var result = await dialog.ShowDialog<EmbosserProfile?>(this);

            // The dialog starts from the current profile, and a returned profile replaces it on
            // this view model, while a null result keeps the old one.
            if (result != null)
            {
                _viewModel.SelectedEmbosserProfile = result;
            }
        }

        // --- Edit actions ---
        private void OnUndo(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (BrailleOutputTextBlock.CanUndo)
            {
                BrailleOutputTextBlock.Undo();
            }
        }

        private void OnRedo(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (BrailleOutputTextBlock.CanRedo)
            {
                BrailleOutputTextBlock.Redo();
            }
        }

        private void OnCopy(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            BrailleOutputTextBlock.Copy();
        }

        private void OnPaste(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (_viewModel.IsEditBrailleOutputEnabled) return;            
            BrailleOutputTextBlock.Paste();
            // After pasting, the editor text is copied into the view model, just as after a typed
            // chord.
            _viewModel.BrailleInput = BrailleOutputTextBlock.Text;        
        }

        private void OnCut(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (_viewModel.IsEditBrailleOutputEnabled) return;
            BrailleOutputTextBlock.Cut();
        }

        private void OnClear(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var doc = BrailleOutputTextBlock.Document;

            // Wrapping the clear in an undo group lets a single Undo bring back all the text that
            // was removed.
            doc.UndoStack.StartUndoGroup();
            doc.Text = string.Empty;
            doc.UndoStack.EndUndoGroup();

            _viewModel.BrailleInput = string.Empty;
        }

        private void OnSelectAll(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            BrailleOutputTextBlock.SelectAll();
        }

        private void OnExit(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Closing the main window exits the program, after asking while editors are open.
            Services.App.GetTopLevelWindow()?.Close();
        }

        private void OnClose(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            this.Close();
        }

        private async void OnFind(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // The Find and Replace dialogs receive the editor itself and work on its document
            // directly.
            var dialog = new BrailleFindWindow(BrailleOutputTextBlock, _viewModel.AppSettingsViewModel);
            await dialog.ShowDialog(this);
        }

        private async void OnReplace(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var dialog = new BrailleReplaceWindow(BrailleOutputTextBlock, _viewModel.AppSettingsViewModel);
            await dialog.ShowDialog(this);
        }

        private async void OnAbout(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var dialog = new AboutWindow();
            await dialog.ShowDialog(this);
        }

        private async void OnPreviewPrint(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // The preview opens only when there is braille text; a null or empty BrailleInput
            // returns without a dialog.
            if (string.IsNullOrEmpty(_viewModel.BrailleInput))
                return;

            var dialog = new PreviewBrailleToText(_viewModel);
            await dialog.ShowDialog(this);
        }

        private async void OnOpenBrailleTable(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var dialog = new BrailleTableView();
            await dialog.ShowDialog(this);
        }

        private async void OnOpenAbbreviationsGuide(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var dialog = new AbbreviationsGuideWindow();
            await dialog.ShowDialog(this);
        }

        private async void OnOpenUserGuide(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var dialog = new UserGuideWindow(_viewModel.AppSettingsViewModel);
            await dialog.ShowDialog(this);
        }


        private void OnSendFeedback(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Opens a fixed web address with the platform's launcher: shell execute on Windows,
            // xdg-open on Linux and open on macOS. Other systems do nothing, and any exception
            // raised while starting the process is caught.
            string url = "https://feedback-portal.example/#notes";
            try
            {
                if (OperatingSystem.IsWindows())
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url)
                    {
                        UseShellExecute = true
                    });
                }
                else if (OperatingSystem.IsLinux())
                {
                    System.Diagnostics.Process.Start("xdg-open", url);
                }
                else if (OperatingSystem.IsMacOS())
                {
                    System.Diagnostics.Process.Start("open", url);
                }
            }
            catch (Exception)
            {
            }
        }


        private void Caret_PositionChanged(object? sender, EventArgs e)
        {
            _statusTextBlock.Text = $"Line {BrailleOutputTextBlock.TextArea.Caret.Line} Column {BrailleOutputTextBlock.TextArea.Caret.Column}";
        }

        private void OnCheckForUpdates(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            string currentVersion = VersionHelper.GetApplicationVersion();
            // The current application version goes into the query string; launching then works as
            // in OnSendFeedback, one launcher per operating system.
            string url = $"https://feedback-portal.example/?version={currentVersion}#downloads";
            try
            {
                if (OperatingSystem.IsWindows())
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url)
                    {
                        UseShellExecute = true
                    });
                }
                else if (OperatingSystem.IsLinux())
                {
                    System.Diagnostics.Process.Start("xdg-open", url);
                }
                else if (OperatingSystem.IsMacOS())
                {
                    System.Diagnostics.Process.Start("open", url);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
