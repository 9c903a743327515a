/*
 * Matches English grade 2 contractions in Unicode braille at one index and returns the text they
 * stand for, with the number of cells used. TryProcessEnglishAbbreviation tries, in order, a
 * whole-word entry, a strong contraction, then the part-word, start, end and middle sections of
 * the en-gr2-br map; the first success wins. The word around the index comes from
 * UtilsBr.ExtractWordAroundIndex, so its limits follow that class's whitespace and
 * punctuation-cell rules. Sections are searched longest key first, and keys are compared ignoring
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraillePrinterApp.Services.Translate;

namespace BraillePrinterApp.Services.Translate.BrailleToText
{
    public class UtilsEnBr
    {
        // Load mappings via MapLoader
        private static readonly Dictionary<string, string> EnglishMap = MapLoader.LoadMap("en-gr1-br.json");
        private static readonly Dictionary<string, string> NumberMap = MapLoader.LoadMap("num-br.json");
        /// <summary>
        /// Each section of the grade 2 file is loaded into its own dictionary once and shared by
        /// every call.
        /// </summary>
        private static readonly Dictionary<string, string> WholeWord = MapLoader.LoadSection("en-gr2-br.json", "whole_word");
        private static readonly Dictionary<string, string> StrongContractions = MapLoader.LoadSection("en-gr2-br.json", "strong_contractions");
        private static readonly Dictionary<string, string> PartWordContractions = MapLoader.LoadSection("en-gr2-br.json", "part_word_contractions");
        private static readonly Dictionary<string, string> MiddleWord = MapLoader.LoadSection("en-gr2-br.json", "middle_word");
        private static readonly Dictionary<string, string> StartWord = MapLoader.LoadSection("en-gr2-br.json", "start_word");
        private static readonly Dictionary<string, string> EndWord = MapLoader.LoadSection("en-gr2-br.json", "end_word");

        public static bool TryProcessEnglishAbbreviation(
            string input,
            int index,
            out string value,
            out int length)
        {
            value = string.Empty;
            length = 0;
            // The word is taken before any match is tried and is used only by the part-word test.
            string word = UtilsBr.ExtractWordAroundIndex(input, index);

            // Whole words win over strong contractions, which win over the four section searches.
            if (IsFullWordMatch(input, index, out value, out length))
                return true;

            if (IsStrongContraction(input, index, out value, out length))
                return true;

            // Part-word contractions, then start, end and middle of word
            return TryMatchSection(PartWordContractions, input, index, pattern => word.Contains(pattern), out value, out length)
                || TryMatchSection(StartWord, input, index, pattern => UtilsBr.IsStartInWord(input, index, pattern.Length), out value, out length)
                || TryMatchSection(EndWord, input, index, pattern => UtilsBr.IsEndInWord(input, index, pattern.Length), out value, out length)
                || TryMatchSection(MiddleWord, input, index, pattern => UtilsBr.IsMiddleWord(input, index, pattern.Length), out value, out length);
        }

        // Tries the longest patterns of a section first
        private static bool TryMatchSection(
            Dictionary<string, string> section,
            string input,
            int index,
            Func<string, bool> condition,
            out string value,
            out int length)
        {
            // Sorting by key length makes a longer key win over a shorter key that is its prefix;
            // a three-cell key beats a two-cell key that starts the same way.
            foreach (var kv in section.OrderByDescending(kv => kv.Key.Length))
            {
                string pattern = kv.Key;
                // The condition receives the pattern so it can test the cells around the span it
                // would cover.
                if (Match(input, index, pattern) && condition(pattern))
                {
                    value = kv.Value;
                    length = pattern.Length;
                    return true;
                }
            }

            // A failed search leaves an empty value and a zero length, so the next section in the
            // chain starts from a clean result.
            value = string.Empty;
            length = 0;
            return false;
        }

        private static bool Match(string input, int index, string pattern)
        {
            // The bounds test comes first so Substring never reads past the end.
            return index + pattern.Length <= input.Length &&
                   input.Substring(index, pattern.Length)
                        .Equals(pattern, StringComparison.OrdinalIgnoreCase);
        }

        static bool IsFullWordMatch(string input, int index, out string value, out int length)
        {
            value = string.Empty;
            length = 0;
            // The capital sign is not part of the word
            string word = UtilsBr.ExtractWordAroundIndex(input, index).TrimStart('⠠');
            // The IndexOf test requires the trimmed word to start exactly at index. For "⠠⠞⠓⠑",
            // index 1 matches with length 3, but index 0 fails because the word is found at 1.
            if (WholeWord.TryGetValue(word.ToLower(), out var mapping) && input.IndexOf(word, index) == index)
            {
                value = mapping;
                length = word.Length;
                return true;
            }
            return false;
        }

        static bool IsStrongContraction(string input, int index, out string value, out int length)
        {
            value = string.Empty;
            length = 0;
            string word = UtilsBr.ExtractWordAroundIndex(input, index).TrimStart('⠠');
            // The same test as IsFullWordMatch, run against the strong contraction list, with the
            // position check made before the lookup.
            if (input.IndexOf(word, index) == index && StrongContractions.TryGetValue(word.ToLower(), out var mapping))
            {
                value = mapping;
                length = word.Length;
                return true;
            }
            return false;
        }
    }
}
