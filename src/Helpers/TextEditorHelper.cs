/*
 * Keeps an AvaloniaEdit TextEditor's text in two-way sync with an attachable BoundText property
 * and supplies a screen-reader peer that reports only the caret's line. When BoundText changes, a
 * static handler detaches the editor's TextChanged listener, copies the new value into the editor
 * and reattaches it. Each later edit in the editor pushes editor.Text back into BoundText. The
 * Loaded handler attaches that listener for editors whose BoundText was set but never raised a
 * change. Setting EnableAccessibility to true applies automation properties to the editor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Input;
using AvaloniaEdit;
using System;
using AvaloniaEdit.Document;

namespace BraillePrinterApp.Helpers
{
    public class TextEditorAutomationPeer : ControlAutomationPeer, IValueProvider
    {
        /// <summary>
        /// The editor this peer reports on; Value and SetValue read and write its document.
        /// </summary>
        private readonly TextEditor _editor;
        private string? _lastAnnouncedLine;

        public TextEditorAutomationPeer(TextEditor owner) : base(owner)
        {
            _editor = owner;
        }

        /// <summary>
        /// Replaces the whole document rather than only the line that Value reports, and a null
        /// value clears the editor.
        /// </summary>
        public void SetValue(string value)
        {
            // Set the entire text for IValueProvider compatibility
            if (_editor != null)
            {
                _editor.Text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Computed on each read, so after the caret moves the next read returns the new line.
        /// </summary>
        public string Value
        {
            get
            {
                // Return only the current line text for screen readers
                return GetCurrentLineText();
            }
        }

        public bool IsReadOnly => _editor?.IsReadOnly ?? false;

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Edit;
        }

        protected override string GetClassNameCore()
        {
            return "TextEditor";
        }

        protected override string GetNameCore()
        {
            // Don't provide a name - we want screen readers to announce only the current line content
            // Providing "Text Editor" as the name would cause it to announce both the name and content
            return string.Empty;
        }

        protected override bool IsKeyboardFocusableCore()
        {
            return true;
        }

        protected override bool IsContentElementCore()
        {
            return true;
        }

        protected override bool IsControlElementCore()
        {
            return true;
        }

        /// <summary>
        /// Falls back to an empty string when there is no document or a lookup throws, so a
        /// screen-reader query gets text instead of an exception.
        /// </summary>
        public string GetCurrentLineText()
        {
            if (_editor?.Document == null)
                return string.Empty;

            try
            {
                // Caret.Line is 1-based, as GetLineByNumber expects, and Length excludes the line
                // terminator, so the text has no trailing newline.
                var currentLine = _editor.Document.GetLineByNumber(_editor.TextArea.Caret.Line);
                return _editor.Document.GetText(currentLine.Offset, currentLine.Length);
            }
            catch
            {
                return string.Empty;
            }
        }
    }

    public static class TextEditorHelper
    {
        // Attached properties
        public static readonly AttachedProperty<string> BoundTextProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, string>(
                "BoundText", typeof(TextEditorHelper), defaultValue: string.Empty, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

        public static readonly AttachedProperty<bool> EnableAccessibilityProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, bool>(
                "EnableAccessibility", typeof(TextEditorHelper));

        /// <summary>
        /// Holds at most one peer per editor, written by RegisterAutomationPeer.
        /// </summary>
        private static readonly AttachedProperty<TextEditorAutomationPeer?> AutomationPeerProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, TextEditorAutomationPeer?>(
                "AutomationPeer", typeof(TextEditorHelper));

        private static readonly AttachedProperty<EventHandler<TextInputEventArgs>?> TextEnteringHandlerProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, EventHandler<TextInputEventArgs>?>(
                "TextEnteringHandler", typeof(TextEditorHelper));

        static TextEditorHelper()
        {
            BoundTextProperty.Changed.AddClassHandler<TextEditor>((editor, e) =>
            {
                // Detaching first keeps the assignment below from raising EditorOnTextChanged and
                // writing the value back during this change; removing before adding also keeps the
                // listener subscribed only once.
                editor.TextChanged -= EditorOnTextChanged;

                // When BoundText already matches, as when the change came from the editor's own
                // edit, the document is left untouched.
                if (e.NewValue is string newText && editor.Text != newText)
                {
                    editor.Text = newText;
                }

                editor.TextChanged += EditorOnTextChanged;
            });

            // A bound value equal to the default raises no change above, so the handler is also
            // attached when an editor that uses the property is loaded.
            Control.LoadedEvent.AddClassHandler<TextEditor>((editor, _) =>
            {
                // IsSet is true only if a value was given to BoundText for this editor, so other
                // editors gain no listener; the removal before adding keeps repeated loads from
                // subscribing twice.
                if (editor.IsSet(BoundTextProperty))
                {
                    editor.TextChanged -= EditorOnTextChanged;
                    editor.TextChanged += EditorOnTextChanged;
                }
            });

            EnableAccessibilityProperty.Changed.AddClassHandler<TextEditor>((editor, e) =>
            {
                // Only a change to true calls SetupAccessibility; setting false changes nothing
                // here.
                if (e.NewValue is true)
                {
                    SetupAccessibility(editor);
                }
            });
        }

        public static string GetBoundText(TextEditor editor) => 
            editor.GetValue(BoundTextProperty);
            
        public static void SetBoundText(TextEditor editor, string value) => 
            editor.SetValue(BoundTextProperty, value);
            
        public static bool GetEnableAccessibility(TextEditor editor) => 
            editor.GetValue(EnableAccessibilityProperty);
            
        public static void SetEnableAccessibility(TextEditor editor, bool value) => 
            editor.SetValue(EnableAccessibilityProperty, value);

        /// <summary>
        /// Stores the peer on the editor; passing null clears it.
        /// </summary>
        internal static void RegisterAutomationPeer(TextEditor editor, TextEditorAutomationPeer? peer)
        {
            editor.SetValue(AutomationPeerProperty, peer);
        }

        private static TextEditorAutomationPeer? GetAutomationPeer(TextEditor editor)
        {
            return editor.GetValue(AutomationPeerProperty);
        }

        /// <summary>
        /// The assertive live setting asks assistive technology to announce changes to the editor
        /// at once.
        /// </summary>
        private static void SetupAccessibility(TextEditor editor)
        {
            // Enable automation support
            AutomationProperties.SetLiveSetting(editor, AutomationLiveSetting.Assertive);
            // The peer class above overrides GetNameCore to return an empty name, so this name is
            // not reported through that peer.
            AutomationProperties.SetName(editor, "Text Editor");
            AutomationProperties.SetIsRequiredForForm(editor, true);
        }

        private static void EditorOnTextChanged(object? sender, EventArgs e)
        {
            if (sender is TextEditor editor)
            {
                // Runs after each edit and copies the full text; the Changed handler this raises
                // finds the texts equal and leaves the document alone.
                editor.SetValue(BoundTextProperty, editor.Text);
            }
        }
    }
}
