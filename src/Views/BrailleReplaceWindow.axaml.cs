/*
 * A dialog for typing search and replace strings as Unicode Braille cells with six-key chords,
 * then replacing every exact ordinal match in a text editor supplied by the caller. Key-down only
 * records dot keys, and key-up turns the collected chord into one character once every dot key is
 * released. Insertions and deletions assign a whole new Text to the focused field, so the intended
 * caret position is saved and applied later through a dispatcher callback. Replacement rewrites a
 * copy of the editor text and assigns it back in one step.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using AvaloniaEdit;
using BraillePrinterApp.ViewModels;
using Avalonia.Threading;
using System.Collections.Generic;
using System.Linq;

namespace BraillePrinterApp.Views;

public partial class BrailleReplaceWindow : Window
{
    private readonly TextEditor _editor;
    // Brailler key mapping: F=1, D=2, S=3, J=4, K=5, L=6
    private readonly Dictionary<Key, int> keyToDot = new()
    {
        { Key.F, 1 },
        { Key.D, 2 },
        { Key.S, 3 },
        { Key.J, 4 },
        { Key.K, 5 },
        { Key.L, 6 }
    };
    /// <summary>
    /// currentlyPressed holds dot keys still held down, while chordKeys collects every dot key
    /// pressed since the last emitted cell and is cleared only after that cell is appended.
    /// </summary>
    private readonly HashSet<Key> currentlyPressed = new();
    private readonly HashSet<Key> chordKeys = new();
    /// <summary>
    /// Shared by AppendBrailleChar and HandleBackspace; each posted callback reads _lastCaretIndex
    /// when it runs, so a newer edit made before then sets the caret target it applies.
    /// </summary>
    private bool _caretRestorePending = false;
    private int _lastCaretIndex = -1;

    /// <summary>
    /// This constructor leaves _editor unset; only the two-argument constructor gives
    /// OnReplaceClicked an editor to work on.
    /// </summary>
    public BrailleReplaceWindow() { InitializeComponent(); }

    public BrailleReplaceWindow(TextEditor editor, SettingsViewModel appSettings)
    {
        InitializeComponent();
        DataContext = new SearchReplaceViewModel(appSettings);
        _editor = editor;
    }
    
    private void OnCancelClicked(object? sender, RoutedEventArgs e) => Close();

    private void OnReplaceClicked(object? sender, RoutedEventArgs e)
    {
        // Both fields must be non-empty, so an empty replacement, which would delete matches, is
        // never carried out.
        if (string.IsNullOrEmpty(SearchTextBox?.Text) || string.IsNullOrEmpty(ReplaceTextBox?.Text))
            return;

        string findText = SearchTextBox.Text;
        string replaceText = ReplaceTextBox.Text;

        if (string.IsNullOrEmpty(findText))
            return;

        string text = _editor.Text ?? "";
        var comparison = StringComparison.Ordinal;

        int count = 0;
        int index = text.IndexOf(findText, comparison);

        while (index >= 0)
        {
            text = text.Remove(index, findText.Length).Insert(index, replaceText);
            count++;
            // Searching resumes after the inserted text, so matches inside the replacement are
            // skipped: replacing "a" with "aa" in "aa" gives "aaa", then "aaaa", with count 2.
            index = text.IndexOf(findText, index + replaceText.Length, comparison);
        }

        // Assigned back even when nothing matched.
        _editor.Text = text;

        if (count > 0)
        {
            _editor.CaretOffset = 0;
            _editor.Focus();
        }
    }

    // Braille input logic for search and replace fields
    private void BrailleTextBox_KeyDown(object? sender, KeyEventArgs e)
    {
        // Tab stays unhandled so focus can still move between controls.
        if (e.Key == Key.Tab)
        {
            e.Handled = false;
            return;
        }

        var allowedKeys = new HashSet<Key>
        {
            Key.F, Key.D, Key.S, Key.J, Key.K, Key.L,
            Key.Space, Key.Back, Key.Enter
        };
        // Every key outside the dot keys, Space, Back and Enter is swallowed; Enter passes through
        // unhandled.
        if (!allowedKeys.Contains(e.Key))
        {
            e.Handled = true;
            return;
        }

        if (keyToDot.ContainsKey(e.Key) && !currentlyPressed.Contains(e.Key))
        {
            currentlyPressed.Add(e.Key);
            chordKeys.Add(e.Key);
            e.Handled = true;
            return;
        }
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
        }
    }

    private void BrailleTextBox_KeyUp(object? sender, KeyEventArgs e)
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
            // A cell is emitted only when the last held dot key comes up; for example F and K give
            // dots 1 and 5, value 17, character U+2811.
            if (currentlyPressed.Count == 0 && chordKeys.Count > 0)
            {
                int dotValue = CalculateBrailleDotValue(chordKeys);
                char brailleChar = (char)(0x2800 + dotValue);
                AppendBrailleChar(brailleChar);
                chordKeys.Clear();
            }
        }
    }

    private int CalculateBrailleDotValue(IEnumerable<Key> pressedKeys)
    {
        int value = 0;
        foreach (var key in pressedKeys)
        {
            if (keyToDot.TryGetValue(key, out int dotNumber))
            {
                // Dot n sets bit n-1, which matches the bit layout of the Unicode Braille Patterns
                // block starting at U+2800.
                value |= (1 << (dotNumber - 1));
            }
        }
        return value;
    }

    private void AppendBrailleChar(char c)
    {
        // Text changes only when the search or replace field has focus.
        var focused = TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement() as TextBox;
        if (focused != null && (focused == SearchTextBox || focused == ReplaceTextBox))
        {
            int caret = focused.CaretIndex;
            string text = focused.Text ?? "";
            if (caret >= 0 && caret <= text.Length)
            {
                _caretRestorePending = true;
                _lastCaretIndex = caret + 1;
                focused.Text = text.Insert(caret, c.ToString());
                // Input priority lets the caret move one past the inserted cell after the Text
                // assignment has been processed.
                Dispatcher.UIThread.Post(() =>
                {
                    if (_caretRestorePending && focused != null)
                    {
                        focused.CaretIndex = _lastCaretIndex;
                        _caretRestorePending = false;
                    }
                }, DispatcherPriority.Input);
            }
        }
    }

    private void HandleBackspace()
    {
        var focused = TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement() as TextBox;
        if (focused != null && (focused == SearchTextBox || focused == ReplaceTextBox))
        {
            int caret = focused.CaretIndex;
            string text = focused.Text ?? "";
            // At caret 0 there is nothing before the caret to remove.
            if (caret > 0 && caret <= text.Length)
            {
                focused.Text = text.Remove(caret - 1, 1);
                _caretRestorePending = true;
                _lastCaretIndex = caret - 1;
                Dispatcher.UIThread.Post(() =>
                {
                    if (_caretRestorePending && focused != null)
                    {
                        focused.CaretIndex = _lastCaretIndex;
                        _caretRestorePending = false;
                    }
                }, DispatcherPriority.Input);
            }
        }
    }

}
