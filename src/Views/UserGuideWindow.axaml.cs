/*
 * Shows a user guide window in which a list of sections drives a localized title and a list of
 * bullet points. Each section maps to a title key and a body-key prefix. LoadSection adds 1, 2,
 * and so on to the prefix and reads strings until it meets a value wrapped in "!!". Choosing a
 * list item, or typing a search term that matches a translated title, leads to a section through
 * the list's selection. The settings constructor runs the parameterless one first, so the first
 * section is already loaded before text direction is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Services.Locale;

namespace BraillePrinterApp.Views
{
    public partial class UserGuideWindow : Window
    {
        private SettingsViewModel? _settings;

        /// <summary>
        /// Keys must equal the string Tags of the list items. The body value is a prefix:
        /// "UG_Emboss_P" yields lookups "UG_Emboss_P1", "UG_Emboss_P2", and so on.
        /// </summary>
        private readonly Dictionary<string, (string Title, string Body)> _sections = new()
        {
            ["GettingStarted"]   = ("UG_GettingStarted_Title", "UG_GettingStarted_P"),
            ["TextToBraille"]    = ("TextToBraille",           "UG_TextToBraille_P"),
            ["QuranSearch"]      = ("QuranSearch",             "UG_QuranSearch_P"),
            ["BrailleToText"]    = ("BrailleToText",           "UG_BrailleToText_P"),
            ["PaperLayout"]      = ("PaperLayout",             "UG_PaperLayout_P"),
            ["BrailleOutput"]    = ("BrailleOutput",           "UG_BrailleOutput_P"),
            ["Emboss"]           = ("Emboss",                  "UG_Emboss_P"),
            ["Settings"]         = ("Settings",                "UG_Settings_P"),
        };

        public UserGuideWindow()
        {
            InitializeComponent();
            FlowDirection = FlowDirection.LeftToRight;
            SectionsList.SelectedIndex = 0;
            LoadSection("GettingStarted");
        }

        public UserGuideWindow(SettingsViewModel settings) : this()
        {
            _settings = settings;
            // Right-to-left applies when Arabic is chosen, or when "System" is chosen and the
            // current UI culture reads right-to-left; every other setting gives left-to-right.
            FlowDirection = _settings.SelectedLanguage == "Arabic"
                || (_settings.SelectedLanguage == "System"
                    && System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        private void OnClose(object sender, RoutedEventArgs e) => Close();

        private void OnSectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items without a string Tag change nothing.
            if (SectionsList.SelectedItem is ListBoxItem item && item.Tag is string tag)
                LoadSection(tag);
        }

        private void LoadSection(string sectionKey)
        {
            if (_sections.TryGetValue(sectionKey, out var section))
            {
                SectionTitle.Text = LocalizedStrings.Get(section.Title);
                var points = new List<string>();

                // A section holds at most 20 points. A value that starts and ends with "!!" stops
                // the loop, so no point after it is read.
                for (int i = 1; i <= 20; i++)
                {
                    string key = $"{section.Body}{i}";
                    string value = LocalizedStrings.Get(key);

                    if (value.StartsWith("!!") && value.EndsWith("!!"))
                        break; // No more points

                    // Blank values are skipped but do not stop the loop.
                    if (!string.IsNullOrWhiteSpace(value))
                        points.Add(value);
                }

                SectionPoints.ItemsSource = points;
                SectionPoints.IsVisible = points.Count > 0;
            }
            else
            {
                // For an unknown key, the key itself is looked up as the title and a "ComingSoon"
                // body is shown.
                SectionTitle.Text = LocalizedStrings.Get(sectionKey);
                SectionPoints.ItemsSource = Array.Empty<string>();
                SectionPoints.IsVisible = false;
                SectionBody.Text = LocalizedStrings.Get("ComingSoon");
                SectionBody.IsVisible = true;
            }
        }

        // Search box filtering on KeyUp
        private void OnSearchKeyUp(object? sender, RoutedEventArgs e)
        {
            if (sender is not TextBox tb)
                return;
            var query = tb.Text?.Trim() ?? string.Empty;
            // An empty or whitespace-only query leaves the current selection as it is.
            if (string.IsNullOrWhiteSpace(query))
                return;

            // Find matching section by translated title
            var match = _sections.FirstOrDefault(s =>
            {
                var title = LocalizedStrings.Get(s.Value.Title);
                return title.Contains(query, StringComparison.CurrentCultureIgnoreCase);
            });

            if (!string.IsNullOrEmpty(match.Key))
            {
                // Select the corresponding item
                foreach (var item in SectionsList.Items.OfType<ListBoxItem>())
                {
                    if (item.Tag is string tag && tag == match.Key)
                    {
                        SectionsList.SelectedItem = item;
                        return;
                    }
                }
            }
        }
    }
}
