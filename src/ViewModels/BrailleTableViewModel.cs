/*
 * Builds the braille reference tables by loading each map once, in the constructor, and turning
 * every character-to-braille dictionary into an observable list of BrailleMapping rows. Four
 * tables come from a whole file each. English grade 2 is split into six named sections, each read
 * from its own key in the same file. The collection properties are get-only, so views bind to
 * instances that this class never replaces.
 */
using BraillePrinterApp.Services.Translate;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BraillePrinterApp.ViewModels
{
    public class BrailleTableViewModel
    {
        public ObservableCollection<BrailleMapping> ArabicGrade1Entries { get; }
        public ObservableCollection<BrailleMapping> ArabicGrade2Entries { get; }
        public ObservableCollection<BrailleMapping> EnglishGrade1Entries { get; }
        public ObservableCollection<BrailleMapping> NumberEntries { get; }
        public ObservableCollection<BrailleSection> EnglishGrade2Sections { get; }

        public BrailleTableViewModel()
        {
            ArabicGrade1Entries = ToCollection(MapLoader.LoadMap("ar-gr1.json"));
            ArabicGrade2Entries = ToCollection(MapLoader.LoadMap("ar-gr2.json"));
            EnglishGrade1Entries = ToCollection(MapLoader.LoadMap("en-gr1.json"));
            NumberEntries = ToCollection(MapLoader.LoadMap("num.json"));
            // The Name strings are display labels only. The second argument to LoadSection is what
            // picks the key inside en-gr2.json, so renaming a label leaves the loaded data
            // unchanged.
            EnglishGrade2Sections = new ObservableCollection<BrailleSection>
            {
                new BrailleSection { Name = "Whole Word",           Items = ToCollection(MapLoader.LoadSection("en-gr2.json", "whole_word")) },
                new BrailleSection { Name = "Strong Contractions",  Items = ToCollection(MapLoader.LoadSection("en-gr2.json", "strong_contractions")) },
                new BrailleSection { Name = "Part Word Contractions", Items = ToCollection(MapLoader.LoadSection("en-gr2.json", "part_word_contractions")) },
                new BrailleSection { Name = "Middle Word",          Items = ToCollection(MapLoader.LoadSection("en-gr2.json", "middle_word")) },
                new BrailleSection { Name = "Start Word",           Items = ToCollection(MapLoader.LoadSection("en-gr2.json", "start_word")) },
                new BrailleSection { Name = "End Word",             Items = ToCollection(MapLoader.LoadSection("en-gr2.json", "end_word")) },
            };
        }

        /// <summary>
        /// Each dictionary key becomes Character and its value becomes Braille, one row per entry;
        /// for example a map holding the key "a" yields one row with Character "a". An empty map
        /// gives an empty collection.
        /// </summary>
        private static ObservableCollection<BrailleMapping> ToCollection(
            Dictionary<string, string> map)
        {
            return new ObservableCollection<BrailleMapping>(
                map.Select(kvp => new BrailleMapping
                {
                    Character = kvp.Key,
                    Braille = kvp.Value
                })
            );
        }
    }
}
