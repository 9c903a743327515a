using Avalonia.Automation.Peers;
using AvaloniaEdit;
using BraillePrinterApp.Helpers;

namespace BraillePrinterApp.Controls
{
    /// <summary>
    /// A text editor that screen readers see through TextEditorAutomationPeer.
    /// </summary>
    public class AccessibleTextEditor : TextEditor
    {
        // Styled as a plain TextEditor.
        protected override Type StyleKeyOverride => typeof(TextEditor);

        protected override AutomationPeer OnCreateAutomationPeer() => new TextEditorAutomationPeer(this);
    }
}
