using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using AvaloniaEdit.Rendering;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Views
{
    public partial class BrailleFindWindow : Window
    {
        private string? _lastSearchText;
        private int _currentIndex = 0;
        private readonly AvaloniaEdit.TextEditor _editor;
        private bool _caretRestorePending = false;

        public BrailleFindWindow() { InitializeComponent(); }

        /// <summary>
        /// Constructor with editor argument
        /// </summary>
        /// <param name="editor"></param>
        public BrailleFindWindow(AvaloniaEdit.TextEditor editor, SettingsViewModel appSettings)
        {
            InitializeComponent();                                          // Initialize the window components
            DataContext = new SearchReplaceViewModel(appSettings);          // Set the data context for localization
            
            _editor = editor;                                               // Store the editor instance for search operations
            // Hooking Closing also clears the highlight when the window is closed from the title
            // bar, not just through Cancel.
            Closing += OnClosing;                                           // Remove search result highlighting when the window is closed
        }

        /// <summary>
        /// Find the Next element
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFindNextClicked(object? sender, RoutedEventArgs e)
        {
            // An empty term is ignored, because IndexOf would match it at every position.
            if (string.IsNullOrEmpty(SearchTextBox.Text))
                return;

            var currentSearch = SearchTextBox.Text;
            if (_lastSearchText != currentSearch)
            {
                _lastSearchText = currentSearch;
                // A changed term restarts the search from the top of the document.
                _currentIndex = 0;
            }

            FindNextOccurrence(currentSearch);
        }

        /// <summary>
        /// Close the screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancelClicked(object? sender, RoutedEventArgs e)
        {
            _editor.TextArea.TextView.LineTransformers.Clear();
            Close();
        }

        /// <summary>
        /// Delete the search result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClosing(object? sender, WindowClosingEventArgs e) => _editor.TextArea.TextView.LineTransformers.Clear();

        /// <summary>
        /// Find the element
        /// </summary>
        /// <param name="searchText"></param>
        private void FindNextOccurrence(string searchText)
        {
            var textContent = _editor.Text ?? "";
            // Ordinal comparison matches braille cells by exact code point.
            var comparison = StringComparison.Ordinal;

            // Every line transformer is removed before searching, so a stale highlight never
            // survives, including when no match is found.
            _editor.TextArea.TextView.LineTransformers.Clear();

            // The text may have shrunk since the last match, so the start is kept inside it.
            var foundIndex = textContent.IndexOf(searchText, Math.Min(_currentIndex, textContent.Length), comparison);
            if (foundIndex == -1)
            {
                // If nothing is found after the current position, the search wraps to the start. A
                // term absent from the whole text leaves nothing highlighted.
                foundIndex = textContent.IndexOf(searchText, 0, comparison);
                if (foundIndex == -1)
                    return;
            }

            _editor.TextArea.TextView.LineTransformers.Add(new SearchResultHighlighter(foundIndex, searchText.Length));
            _editor.TextArea.Caret.Offset = foundIndex;
            _editor.TextArea.Caret.BringCaretToView();

            var docLine = _editor.Document.GetLineByOffset(foundIndex);
            _editor.ScrollTo(docLine.LineNumber, 0);

            // The next search starts just after this match, so matches never overlap. For example,
            // a two-cell term in three identical cells is found at 0, then the search wraps back
            // to 0.
            _currentIndex = foundIndex + searchText.Length;
            _editor.TextArea.TextView.InvalidateVisual();
        }
        
        /// <summary>
        /// Reference to the combination of Braille dots 
        /// </summary>
        private readonly Dictionary<Key, int> keyToDot = new()
        {
            { Key.F, 1 },     // F dot 1
            { Key.D, 2 },     // D dot 2
            { Key.S, 3 },     // S dot 3
            { Key.J, 4 },     // J dot 4
            { Key.K, 5 },     // K dot 5
            { Key.L, 6 }      // L dot 6
        };

        /// <summary>
        /// List of Braille keys pressed
        /// </summary>
        private readonly HashSet<Key> currentlyPressed = new();

        /// <summary>
        /// Keys currently in the Braille combination mode
        /// </summary>
        private readonly HashSet<Key> chordKeys = new();

        /// <summary>
        /// Last caret index
        /// </summary>
        private int _lastCaretIndex = -1;


        /// <summary>
        /// Processing when the Braille key is pressed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Keyboard event arguments</param>
        private void SearchTextBox_KeyDown(object? sender, KeyEventArgs e)
        {
            // Tab is left unhandled so keyboard focus can move to the buttons.
            if (e.Key == Key.Tab)
            {
                e.Handled = false;
                return;
            }

            var allowedKeys = new HashSet<Key>
            {
                Key.F, Key.D, Key.S, Key.J, Key.K, Key.L, Key.Space, Key.Back, Key.Enter
            };

            // Any key outside the braille set is swallowed, so the box only ever receives cells,
            // spaces and deletions. Enter falls through unhandled.
            if (!allowedKeys.Contains(e.Key))
            {
                e.Handled = true;
                return;
            }

            // The currentlyPressed check ignores auto-repeat KeyDown events while a key is held,
            // so a held key adds its dot only once.
            if (keyToDot.ContainsKey(e.Key) && !currentlyPressed.Contains(e.Key))
            {
                currentlyPressed.Add(e.Key);
                chordKeys.Add(e.Key);
                e.Handled = true;
            }
            else if (e.Key == Key.Back)
            {
                HandleBackspace();
                e.Handled = true;
            }
            else if (e.Key == Key.Space)
            {
                AppendBrailleChar(' ');
                e.Handled = true;
            }
        }

        /// <summary>
        /// Processing when the Braille key is released
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Keyboard event arguments</param>
        private void SearchTextBox_KeyUp(object? sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                e.Handled = false;
                return;
            }

            if (keyToDot.ContainsKey(e.Key))
            {
                e.Handled = true;
                currentlyPressed.Remove(e.Key);

                // A cell is emitted only when the last dot key is released. chordKeys keeps every
                // key pressed during the chord, so pressing F, pressing D, then releasing them in
                // either order still yields dots 1 and 2.
                if (currentlyPressed.Count == 0 && chordKeys.Count > 0)
                {
                    int chordDotValue = CalculateBrailleDotValue(chordKeys);
                    // Unicode braille patterns start at U+2800 and take the dot mask as their low
                    // byte. For example, F and J (dots 1 and 4) give mask 9, which is U+2809.
                    char brailleChar = (char)(0x2800 + chordDotValue);

                    AppendBrailleChar(brailleChar);
                    chordKeys.Clear();
                }
            }
        }

        /// <summary>
        /// Braille value of the keypad combination
        /// </summary>
        /// <param name="pressedKeys">Keys pressed</param>
        /// <returns>Calculated dot value</returns>
        private int CalculateBrailleDotValue(IEnumerable<Key> pressedKeys)
        {
            int result = 0;

            foreach (var key in pressedKeys)
            {
                if (keyToDot.TryGetValue(key, out int dot))
                    result |= 1 << (dot - 1);
            }

            return result;
        }

        /// <summary>
        /// Add Braille characters at the caret position
        /// </summary>
        /// <param name="c">Braille character to add</param>
        private void AppendBrailleChar(char c)
        {
            if (SearchTextBox != null)
            {
                int caret = SearchTextBox.CaretIndex;
                var currentText = SearchTextBox.Text ?? "";

                if (caret >= 0 && caret <= currentText.Length)
                {
                    _caretRestorePending = true;
                    // The caret goes one past the inserted character, so consecutive cells are
                    // typed left to right.
                    _lastCaretIndex = caret + 1;
                    SearchTextBox.Text = currentText.Insert(caret, c.ToString());

                    // The caret is restored in a posted callback at Input priority rather than
                    // directly, so the move happens after the Text assignment has been processed.
                    Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                    {
                        if (_caretRestorePending && SearchTextBox != null)
                        {
                            SearchTextBox.CaretIndex = _lastCaretIndex;
                            _caretRestorePending = false;
                        }
                    }, Avalonia.Threading.DispatcherPriority.Input);
                }
            }
        }

        /// <summary>
        /// Handle backspace
        /// </summary>
        private void HandleBackspace()
        {
            if (SearchTextBox != null)
            {
                int caret = SearchTextBox.CaretIndex;
                string currentText = SearchTextBox.Text ?? "";

                // With the caret at 0 there is nothing before it to delete.
                if (caret > 0 && caret <= currentText.Length)
                {
                    SearchTextBox.Text = currentText.Remove(caret - 1, 1);
                    _caretRestorePending = true;
                    _lastCaretIndex = caret - 1;
                 
                    Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                    {
                        if (_caretRestorePending && SearchTextBox != null)
                        {
                            SearchTextBox.CaretIndex = _lastCaretIndex;
                            _caretRestorePending = false;
                        }
                    }, Avalonia.Threading.DispatcherPriority.Input);
                }
            }
        }
    }
}
