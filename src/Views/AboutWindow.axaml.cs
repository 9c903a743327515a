/*
 * Shows an about dialog whose version line is filled at construction with text from VersionHelper.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using BraillePrinterApp.Services;

namespace BraillePrinterApp.Views
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the named control exists only after the
            // markup is loaded.
            SetVersionText();
        }
        
        private void SetVersionText()
        {
            // Any exception here is swallowed, so the version block keeps its markup text instead
            // of failing the window.
            try
            {
                var textBlock = this.FindControl<TextBlock>("VersionTextBlock");
                if (textBlock != null)
                {
                    textBlock.Text = VersionHelper.GetFormattedVersion();
                }
            }
            catch { }
        }
    }
}
