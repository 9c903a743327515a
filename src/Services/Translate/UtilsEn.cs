/*
 * Finds English grade 2 contractions in plain text at one index and returns the braille for the
 * first allowed match and how many characters it covers. Checks run in a fixed order: whole word,
 * strong contraction, then the part-word, start-of-word, end-of-word and middle-of-word sections
 * of en-gr2.json. Each section is tried longest key first. Word limits and the position tests come
 * from Utils. Each helper resets value and length on failure, so a miss at every step returns
 * empty and zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraillePrinterApp.Services.Translate;

namespace BraillePrinterApp.Services.Translate
{
    public static class UtilsEn
    {
        public static bool TryProcessEnglishAbbreviation(
            string input,
            int index,
            out string value,
            out int length)
        {
            value = string.Empty;
            length = 0;
            // Taken once, before any match, and used only by the part-word test.
            string word = Utils.ExtractWordAroundIndex(input, index);

            // Earlier checks win, so a word matched whole is never split into part-word
            // contractions.
            if (IsFullWordMatch(input, index, out value, out length))
                return true;

            if (IsStrongContraction(input, index, out value, out length))
                return true;

            // Regular partword contractions
            foreach (var kv in PartWordContractions.OrderByDescending(kv => kv.Key.Length))
            {
                string pattern = kv.Key;
                // Both checks ignore case, so "The" and "Then" are contracted like "the".
                if (Match(input, index, pattern) && word.Contains(pattern, StringComparison.OrdinalIgnoreCase))
                {
                    value = kv.Value;
                    length = pattern.Length;
                    return true;
                }
            }

            // Start in word
            foreach (var kv in StartWord.OrderByDescending(kv => kv.Key.Length))
            {
                string pattern = kv.Key;
                // Utils.IsStartInWord decides the start test. The first key that passes is
                // returned before the end or middle sections are tried.
                if (Match(input, index, pattern) && Utils.IsStartInWord(input, index, pattern.Length))
                {
                    value = kv.Value;
                    length = pattern.Length;
                    return true;
                }
            }

            // End in word
            foreach (var kv in EndWord.OrderByDescending(kv => kv.Key.Length))
            {
                string pattern = kv.Key;
                // Reached only when no start-of-word key passed at this index.
                if (Match(input, index, pattern) && Utils.IsEndInWord(input, index, pattern.Length))
                {
                    value = kv.Value;
                    length = pattern.Length;
                    return true;
                }
            }

            // Middle in word
            foreach (var kv in MiddleWord.OrderByDescending(kv => kv.Key.Length))
            {
                string pattern = kv.Key;
                // The middle section is the last chance; a span must pass Utils.IsMiddleWord to be
                // contracted here.
                if (Match(input, index, pattern) && Utils.IsMiddleWord(input, index, pattern.Length))
                {
                    value = kv.Value;
                    length = pattern.Length;
                    return true;
                }
            }

            // No section matched, so value is still empty and length is zero from the failed
            // helpers.
            return false;
        }

        private static bool Match(string input, int index, string pattern)
        {
            // The bounds test comes first so Substring never reads past the end of the input.
            return index + pattern.Length <= input.Length &&
                   input.Substring(index, pattern.Length)
                        .Equals(pattern, StringComparison.OrdinalIgnoreCase);
        }

        // Load mappings via MapLoader
        private static readonly Dictionary<string, string> EnglishMap = MapLoader.LoadMap("en-gr1.json");
        private static readonly Dictionary<string, string> NumberMap = MapLoader.LoadMap("num.json");
        /// <summary>
        /// Static fields are initialized before they are first read, so declaring them after the
        /// methods does not matter.
        /// </summary>
        private static readonly Dictionary<string, string> WholeWord = MapLoader.LoadSection("en-gr2.json", "whole_word");
        private static readonly Dictionary<string, string> StrongContractions = MapLoader.LoadSection("en-gr2.json", "strong_contractions");
        private static readonly Dictionary<string, string> PartWordContractions = MapLoader.LoadSection("en-gr2.json", "part_word_contractions");
        private static readonly Dictionary<string, string> MiddleWord = MapLoader.LoadSection("en-gr2.json", "middle_word");
        private static readonly Dictionary<string, string> StartWord = MapLoader.LoadSection("en-gr2.json", "start_word");
        private static readonly Dictionary<string, string> EndWord = MapLoader.LoadSection("en-gr2.json", "end_word");

        /// <summary>
        /// The lookup lowercases the word, so whole-word keys must be lower case. In "then the",
        /// index 5 matches "the" with length 3, while index 6 fails because IndexOf finds no "the"
        /// from there.
        /// </summary>
        static bool IsFullWordMatch(string input, int index, out string value, out int length)
        {
            value = string.Empty;
            length = 0;
            // Extract whole word around index
            string word = Utils.ExtractWordAroundIndex(input, index);
            // Check WholeWord dictionary
            if (WholeWord.TryGetValue(word.ToLower(), out var mapping) &&  input.IndexOf(word, index) == index)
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
            // The position check runs before the lookup; otherwise this works like IsFullWordMatch
            // against the strong contraction list.
            string word = Utils.ExtractWordAroundIndex(input, index);
            if ( input.IndexOf(word, index) == index && StrongContractions.TryGetValue(word.ToLower(), out var mapping))
            {
                value = mapping;
                length = word.Length;
                return true;
            }
            return false;
        }
    }
}
