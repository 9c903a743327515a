using System.Collections.ObjectModel;
using System.Text.Json;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace BraillePrinterApp.ViewModels
{
    /// <summary>
    /// Searches the verses of Data/Quran.json. Text typed without tashkeel matches the plain text
    /// and text typed with it matches the text with tashkeel, so both search windows share this.
    /// </summary>
    public partial class QuranSearchViewModel : ObservableObject
    {
        private static readonly Lazy<List<QuranVerse>> Verses = new(() => JsonSerializer.Deserialize<List<QuranVerse>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Quran.json"))) ?? []);

        [ObservableProperty]
        private string searchText = string.Empty;

        [ObservableProperty]
        private bool isSearching;

        /// <summary>
        /// "partial" finds the text anywhere; "whole" only as whole words.
        /// </summary>
        [ObservableProperty]
        private string searchMode = "partial";

        [ObservableProperty]
        private QuranSearchResult? selectedResult;

        /// <summary>
        /// The text the Insert button puts into the editor.
        /// </summary>
        [ObservableProperty]
        private string editorContent = string.Empty;

        public ObservableCollection<QuranSearchResult> SearchResults { get; } = [];

        [RelayCommand]
        private void Search()
        {
            IsSearching = true;
            SearchResults.Clear();
            var text = SearchText.Trim();
            if (text.Length > 0)
            {
                var pattern = SearchMode == "whole" ? $@"(^|\s){Regex.Escape(text)}($|\s)" : Regex.Escape(text);
                foreach (var verse in Verses.Value.Where(v => Regex.IsMatch(v.AyaNoTshkel, pattern) || Regex.IsMatch(v.AyaTshkel, pattern)))
                {
                    SearchResults.Add(new QuranSearchResult
                    {
                        SuraNumber = verse.SuraNumber,
                        AyaNumber = verse.AyaNumber,
                        SuraName = verse.SuraName,
                        AyaTshkel = verse.AyaTshkel,
                        AyaNoTshkel = verse.AyaNoTshkel
                    });
                }
            }
            IsSearching = false;
        }

        [RelayCommand]
        private void SetSearchMode(string mode) => SearchMode = mode;

        [RelayCommand]
        private void Clear() => EditorContent = string.Empty;

        /// <summary>
        /// Adds the verse after what EditorContent already holds.
        /// </summary>
        [RelayCommand]
        private void InsertAya(string aya) =>
            EditorContent = string.IsNullOrEmpty(EditorContent) ? aya : EditorContent + " " + aya;

        /// <summary>
        /// Replaces what EditorContent holds with the verse.
        /// </summary>
        [RelayCommand]
        private void ClearResult(string aya) => EditorContent = aya;
    }
}
