using System;
using System.Collections.Generic;
using System.Linq;
using BraillePrinterApp.Services.Translate;

namespace BraillePrinterApp.Services.Translate
{
    /// <summary>
    /// Text-to-braille helpers for Arabic grade 1 and grade 2. All maps are loaded once, when the
    /// type is first used.
    /// </summary>
    public class UtilsAr
    {
        // Load maps via MapLoader
        private static readonly Dictionary<string, string> ArabicMap = MapLoader.LoadMap("ar-gr1.json");
        private static readonly Dictionary<string, string> ArabicMap2 = MapLoader.LoadMap("ar-gr2.json");
        private static readonly Dictionary<string, string> NumbersMap = MapLoader.LoadMap("num.json");

        /// <summary>
        /// Matches the two-letter pair "لا" only at the start of a word, meaning after whitespace,
        /// punctuation or the start of the input. On success the caller advances by 2.
        /// </summary>
        public static bool TryGetArabicLigature(
            string input,
            int index,
            out string value)
        {
            value = string.Empty;
            // A pair needs two characters, so the last index of the input can never start one.
            if (index + 1 >= input.Length)
                return false;

            // ► Handle "لا" pair → brl for لا
            if (input.Substring(index, 2) == "لا")
            {
                // Check start-of-word or preceded by whitespace/punctuation
                bool startOfWord = (index == 0)
                                   || char.IsWhiteSpace(input[index - 1])
                                   || Utils.IsPunctuation(input[index - 1]);

                if (startOfWord)
                {
                    value = ArabicMap["لا"];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries every grade 2 key at index, longest first, so a three-letter key wins over a
        /// two-letter key that shares its start. On success, length is the number of input
        /// characters consumed.
        /// </summary>
        public static bool TryProcessAbbreviations(
            string input,
            int index,
            out string value,
            out int length)
        {
            value = string.Empty;
            length = 0;

            // Check multi-character abbreviations (ordered by length descending)
            foreach (var abbreviation in ArabicMap2.Keys.OrderByDescending(k => k.Length))
            {
                // The bounds check must come first, or Substring throws near the end of the input.
                if (index + abbreviation.Length <= input.Length &&
                    input.Substring(index, abbreviation.Length) == abbreviation &&
                    ShouldApplyAbbreviation(Utils.ExtractWordAroundIndex(input, index), abbreviation,
                                            Utils.ExtractWordAroundIndex(input.Substring(0, index + 1), index).Length - 1))
                {
                    string result = ArabicMap2[abbreviation];

                    // Prepend ⠤ if abbreviation is connected to another word
                    if (abbreviation != "كان" && Utils.IsConnectedToOtherWord(input, index, abbreviation.Length))
                    {
                        // Only for abbreviations of three or more characters
                        if (abbreviation.Length >= 3)
                        {
                            // "كان" never gets this prefix, even when it is joined to another
                            // word.
                            result = "⠤" + result;
                        }
                    }

                    value = result;
                    length = abbreviation.Length;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Position rules that decide whether a grade 2 key may be used inside the word that
        /// surrounds it, the match starting at position in that word. Keys not named in any list
        /// are always allowed.
        /// </summary>
        public static bool ShouldApplyAbbreviation(string word, string abbreviation, int position)
        {
            // Rule: قد, أو, بل, ثم, كل must be standalone words
            string[] standaloneOnly = { "قد", "أو",  "بل", "ثم", "كل" };
            if (standaloneOnly.Contains(abbreviation) && word.Length != abbreviation.Length)
                return false;

            // Rule: إلى, عن, مع, لم, حيث, لل cannot appear inside another word
            string[] mustBeStart = { "إلى", "عن", "مع", "لم", "حيث", "لل" };
            if (mustBeStart.Contains(abbreviation) && position > 0)
                return false;

            // Rule: هو, متى cannot be join with other words
            string[] cannotJoin = { "هو", "متى" };
            if (cannotJoin.Contains(abbreviation))
            {
                if (word.StartsWith(abbreviation) || word.EndsWith(abbreviation))
                {
                    if (word != abbreviation)
                        return false;
                }
            }

            // Rule: من, في, ست cannot end another word
            string[] cannotEndWord = { "من", "في", "ست" };
            if (cannotEndWord.Contains(abbreviation) && word.EndsWith(abbreviation) && word != abbreviation)
                return false;

            // Rule: ات, ية, ون must appear at the end of a word
            string[] mustBeEnd = { "ات", "ية", "ون" };
            if (mustBeEnd.Contains(abbreviation) && position + abbreviation.Length != word.Length)
                return false;

            // Rule: ات, ية, ون preceded by ب, ا, ك, ل is not allowed
            string[] notToBeBefore = { "ات", "ية", "ون" };
            if (notToBeBefore.Contains(abbreviation))
            {
                if (position > 0)
                {
                    char charBefore = word[position - 1];
                    // Example: in a word where "ات" directly follows ب, the contraction is refused
                    // and the letters are written out one by one.
                    if ("ابكل".Contains(charBefore))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// When the next character is a shadda, the output is the shadda cell followed by the base
        /// letter. A key missing from the map adds nothing instead of throwing. The shadda itself
        /// is not consumed here.
        /// </summary>
        public static bool HandleShadda(string input, int index, out string value)
        {
            value = string.Empty;
            if (index + 1 < input.Length && input[index + 1] == '\u0651')  // Shadda
            {
                string baseCharStr = input[index].ToString();
                string shaddaMapping = ArabicMap.ContainsKey(('\u0651').ToString()) ? ArabicMap[('\u0651').ToString()] : string.Empty;
                string baseMapping = ArabicMap.ContainsKey(baseCharStr) ? ArabicMap[baseCharStr] : string.Empty;
                value = shaddaMapping + baseMapping;
                return true;
            }
            return false;
        }
    }
}
