/*
 * Shared helpers for the grade one and grade two translators: punctuation tests, two-character
 * math ligatures, number-run encoding, single-character encoding with a capital sign, and
 * word-boundary tests around a span of input. The span tests all treat whitespace and punctuation
 * as boundaries and everything else as part of a word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BraillePrinterApp.Services.Translate
{
    public static class Utils
    {
        /// <summary>
        /// Loaded when the class is first used; the symbols &gt;= and &lt;= are taken from this
        /// table whatever the translation language.
        /// </summary>
        private static readonly Dictionary<string, string> ArabicMap = MapLoader.LoadMap("ar-gr1.json");

        public static bool IsPunctuation(char c)
        {
            return char.IsPunctuation(c);  // Detects any punctuation character
        }

        public static bool TryGetMathLigature(string input, int index, out string value)
        {
            value = null;
            // At least two characters must remain from index, so a trailing ">" alone returns
            // false.
            if (index + 1 >= input.Length) return false;

            string ligatureCandidate = input.Substring(index, 2);
            if (ligatureCandidate == ">=")
            {
                value = ArabicMap[">="];
                return true;
            }
            else if (ligatureCandidate == "<=")
            {
                value = ArabicMap["<="];
                return true;
            }
            return false;
        }

        public static int ProcessNumberSequence(string input, int index, StringBuilder result, Dictionary<string, string> numberMap)
        {
            // The number sign is emitted once per run, e.g. "12" gives the sign, then the entries
            // for "1" and "2", and returns index + 2; a non-digit continues the run only if the
            // table has a key for it.
            result.Append(numberMap["sign"]); // Add the number sign

            while (index < input.Length && (char.IsDigit(input[index]) || numberMap.ContainsKey(input[index].ToString())))
            {
                result.Append(numberMap[input[index].ToString()]);
                index++;
            }
            return index;
        }

        public static void ProcessSingleCharacter(string input, ref int index, Dictionary<string, string> charEncode, StringBuilder result, string language)
        {
            string currentChar = input[index].ToString();

            // The sign ⠠ is added for any upper-case character, and the lookup uses the character
            // as written, so an upper-case letter without its own key is copied unchanged after
            // the sign.
            if (char.IsUpper(input[index]))
                result.Append("⠠");

            if (charEncode.TryGetValue(currentChar, out string encodedChar))
                result.Append(encodedChar);
            else
                result.Append(currentChar); // Preserve punctuation and unknown characters

            index++;
        }

        public static string ExtractWordAroundIndex(string input, int index)
        {
            int start = index;
            int end = index;

            // Move start backward to the beginning of the word
            while (start > 0 && !char.IsWhiteSpace(input[start - 1]) && !IsPunctuation(input[start - 1]))
            {
                start--;
            }

            // Move end forward to the end of the word
            while (end < input.Length - 1 && !char.IsWhiteSpace(input[end + 1]) && !IsPunctuation(input[end + 1]))
            {
                end++;
            }

            // The character at index is always included, so in "hi, there" index 5 gives "there"
            // while index 3, a space, gives " there"; index must lie inside input.
            return input.Substring(start, end - start + 1);
        }

        public static bool IsConnectedToOtherWord(string input, int index, int length)
        {
            // The span is input[index] through input[index + length - 1]; either neighbouring
            // character being a word character counts as connected.
            bool isPrevConnected = index > 0 && !char.IsWhiteSpace(input[index - 1]) && !IsPunctuation(input[index - 1]);
            bool isNextConnected = (index + length) < input.Length && !char.IsWhiteSpace(input[index + length]) && !IsPunctuation(input[index + length]);

            return isPrevConnected || isNextConnected;
        }

        public static bool IsStartInWord(string input, int index, int length)
        {
            // Only the character before the span is tested, so length does not affect the result.
            return index > 0 && !char.IsWhiteSpace(input[index - 1]) && !IsPunctuation(input[index - 1]);
        }

        public static bool IsMiddleWord(string input, int index, int length)
        {
            bool isPrevConnected = index > 0 && !char.IsWhiteSpace(input[index - 1]) && !IsPunctuation(input[index - 1]);
            bool isNextConnected = (index + length) < input.Length && !char.IsWhiteSpace(input[index + length]) && !IsPunctuation(input[index + length]);
            return isPrevConnected && isNextConnected;
        }

        public static bool IsEndInWord(string input, int index, int length)
        {
            bool isPrevConnected = index > 0 && !char.IsWhiteSpace(input[index - 1]) && !IsPunctuation(input[index - 1]);
            bool isNextConnected = (index + length) < input.Length && !char.IsWhiteSpace(input[index + length]) && !IsPunctuation(input[index + length]);
            // In "the cat." the span at index 5 with length 2 ("at") follows 'c' and precedes '.',
            // so this returns true and IsMiddleWord returns false.
            return isPrevConnected && !isNextConnected;
        }


    }
}
