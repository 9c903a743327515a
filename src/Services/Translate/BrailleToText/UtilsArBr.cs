using System;
using System.Collections.Generic;
using System.Linq;
using BraillePrinterApp.Services.Translate;

namespace BraillePrinterApp.Services.Translate.BrailleToText
{
    /// <summary>
    /// Braille-to-text helpers for Arabic. Rules are written against braille cells instead of
    /// letters.
    /// </summary>
    public class UtilsArBr
    {
        // Load mappings via MapLoader
        private static readonly Dictionary<string, string> ArabicMapBr = MapLoader.LoadMap("ar-gr1-br.json");
        private static readonly Dictionary<string, string> ArabicMapBr2 = MapLoader.LoadMap("ar-gr2-br.json");
        private static readonly Dictionary<string, string> NumbersMapBr = MapLoader.LoadMap("num-br.json");

        public static bool TryGetArabicLigature(
            string input,
            int index,
            out string value)
        {
            value = string.Empty;
            // The ligature is the one cell ⠧, so any index inside the input passes this guard.
            if (index >= input.Length)
                return false;

            if (input[index] == '⠧')
            {
                if (index == 0 || char.IsWhiteSpace(input[index - 1]))
                {
                    value = ArabicMapBr["⠧"];
                    return true;
                }
            }
            return false;
        }

        public static bool TryProcessAbbreviations(
            string input,
            int index,
            out string value,
            out int length)
        {
            value = string.Empty;
            length = 0;

            // Longest keys first. For each key, a bare match is tried before a match prefixed with
            // ⠤.
            foreach (var abbr in ArabicMapBr2.Keys.OrderByDescending(k => k.Length))
            {
                if (index + abbr.Length <= input.Length)
                {
                    // Case 1: NO ⠤ prefix - direct match
                    if (input.Substring(index, abbr.Length) == abbr &&
                        ShouldApplyAbbreviation(UtilsBr.ExtractWordAroundIndex(input, index), abbr,
                                                UtilsBr.ExtractWordAroundIndex(input.Substring(0, index + 1), index).Length - 1))
                    {
                        var mapped = ArabicMapBr2[abbr];
                        
                        // Check adjacency rule: if mapping length >= 3 (كان aside, as on the text side) AND abbreviation is connected
                        if (mapped.Length >= 3 && mapped != "كان" && UtilsBr.IsConnectedToOtherWord(input, index, abbr.Length))
                        {
                            // This requires ⠤ prefix, but we don't have it - no abbreviation here
                            if (index == 0 || input[index - 1] != '⠤')
                            {
                                return false;
                            }
                        }

                        value = mapped; // Use original mapping (no ⠤ prefix needed)
                        length = abbr.Length;
                        return true;
                    }

                    // Case 2: WITH ⠤ prefix - check for ⠤ + abbreviation; the rules get the key's place, after the ⠤
                    if (index + abbr.Length + 1 <= input.Length && input.Substring(index, abbr.Length + 1) == "⠤" + abbr
                        && ShouldApplyAbbreviation(UtilsBr.ExtractWordAroundIndex(input, index), abbr,
                                                   UtilsBr.ExtractWordAroundIndex(input.Substring(0, index + 1), index).Length))
                    {
                        value = ArabicMapBr2[abbr]; // Don't remove the ⠤, use mapping as-is
                        // The consumed length includes the ⠤ cell.
                        length = abbr.Length + 1;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors the text-side rules, using single cells in place of letters. Several of these
        /// cells are also punctuation cells in UtilsBr, which affects how word boundaries are
        /// found. position is where the match starts in word.
        /// </summary>
        public static bool ShouldApplyAbbreviation(string word, string abbreviation, int position)
        {
            // Rule: أو, بل, قد must be standalone words
            string[] standaloneOnly = { "⠄", "⠁", "⠃", "⠹", "⠜" };
            if (standaloneOnly.Contains(abbreviation) && word.Length != abbreviation.Length)
                return false;

            // Rule: إلى, عن, مع, لم, حيث, لل cannot appear inside with other words
            string[] mustBeStart = { "⠢", "⠔", "⠆", "⠑", "⠥", "⠒" };
            if (mustBeStart.Contains(abbreviation) && position > 0)
                return false;

            // Rule: هو, متى cannot be join with other words
            string[] cannotJoin = { "⠦", "⠶" };
            if (cannotJoin.Contains(abbreviation))
            {
                if (word.StartsWith(abbreviation) || word.EndsWith(abbreviation))
                {
                    if (word != abbreviation)
                        return false;
                }
            }
            // Rule: من, في, ست cannot end another word
            string[] cannotEndWord = { "⠴", "⠖", "⠲" };
            if (cannotEndWord.Contains(abbreviation) && word.EndsWith(abbreviation) && word != abbreviation)
                return false;

            // Rule: ات, ية, ون must appear at the end of a word
            string[] mustBeEnd = { "⠨", "⠘", "⠸" };
            if (mustBeEnd.Contains(abbreviation) && position + abbreviation.Length != word.Length)
                return false;

            // Rule: ات, ية, ون preceded by ب, ا, ك, ل is not allowed
            string[] notToBeBefore = { "⠨", "⠘", "⠸" };
            if (notToBeBefore.Contains(abbreviation))
            {
                if (position > 0)
                {
                    char charBefore = word[position - 1]; // Grade 1 Braille characters

                    // The cells that may not come before an ending.
                    if ("⠁⠃⠅⠇".Contains(charBefore))
                        return false;
                }
            }

            return true;
        }

    }
}
