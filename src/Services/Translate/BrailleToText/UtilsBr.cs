/*
 * Shared helpers for the braille-to-text translators: math ligatures, number runs, single-cell
 * lookup with capital and shadda handling, and word-boundary tests. Word limits are found the same
 * way everywhere. A neighbour ends a word when it is whitespace or one of the six cells in
 * IsPunctuationBraille; any other character counts as part of the word. The grade 1 and grade 2
 * translators call ProcessSingleCharacter as their last fallback and pass capitalizeNext by
 * reference. This lets a capital sign read in one call affect the next letter.
 */
using System;
using BraillePrinterApp.Services.Translate.BrailleToText;
using System.Collections.Generic;
using System.Text;
using BraillePrinterApp.Services.Translate;

namespace BraillePrinterApp.Services.Translate.BrailleToText
{
    public static class UtilsBr
    {
        
         /// <summary>
         /// Math ligatures are read from the Arabic grade 1 map whatever the translation language.
         /// </summary>
         private static readonly Dictionary<string, string> ArabicMapBr = MapLoader.LoadMap("ar-gr1-br.json");
         /// <summary>
         /// Tests .NET Unicode punctuation, not the braille punctuation cells that the word helpers
         /// below rely on.
         /// </summary>
         public static bool IsPunctuation(char c)
        {
            return char.IsPunctuation(c);
        }

        public static bool TryGetMathLigature(
            string input,
            int index,
            out string value)
        {
            value = null;
            // Both ligatures are two cells, so a start on the last cell or past the end cannot
            // match.
            if (index + 1 >= input.Length)
                return false;
            if (input.Substring(index, 2) == "⠕⠶")  // ∞
            {
                value = ArabicMapBr["⠕⠶"];
                return true;
            }
            if (input.Substring(index, 2) == "⠪⠶")  // ∫
            {
                value = ArabicMapBr["⠪⠶"];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the index after the sign and the digits read. Without a number sign at index,
        /// the index comes back unchanged and nothing is appended.
        /// </summary>
        public static int ProcessBrailleNumberSequence(string input, int index, StringBuilder result, Dictionary<string, string> numberMap)
        {
            if (index < input.Length &&  numberMap.TryGetValue(input[index].ToString(), out var sign) && sign == "sign")
                index++;
            else
                return index;
            
            // For numbers, text to braille map we should use as is.
            while (index < input.Length && 
                   numberMap.TryGetValue(input[index].ToString(), out var digit) && 
                   digit.Length == 1 && char.IsDigit(digit[0]))
            {
                // Only mapped values that are one digit continue the run; the first other cell
                // stops it and is left for the caller. For example, a sign, two digit cells and a
                // space append two digits and return the start plus three.
                result.Append(digit);
                index++;
            }
            
            return index;
        }

        /// <summary>
        /// Consumes one cell, or the shadda sign plus the letter after it in Arabic, and leaves
        /// index past what it used. Unmapped cells are copied through unchanged.
        /// </summary>
        public static void ProcessSingleCharacter(
            string input, ref int index,
            Dictionary<string, string> brailleToTextMap,
            StringBuilder result, string language, ref bool capitalizeNext)
        {
            if (index >= input.Length) 
                return;

            char currentChar = input[index];

            // In Arabic ⠠ is the shadda, written before its letter: give the letter, then the shadda
            if (language == "ar" && currentChar == '⠠')
            {
                index++;
                // The recursion translates the following letter first, so the shadda mapping lands
                // after it. At the end of input the recursion returns at once and only the shadda
                // mapping is appended.
                ProcessSingleCharacter(input, ref index, brailleToTextMap, result, language, ref capitalizeNext);
                result.Append(brailleToTextMap["⠠"]);
                return;
            }

            // Handle capital indicator
            if (currentChar == '⠠')
            {
                // The capital sign writes nothing; it only sets the flag for a later letter.
                capitalizeNext = true;
                index++;
                return;
            }

            // Standard character lookup
            if (brailleToTextMap.TryGetValue(currentChar.ToString(), out var mappedChar))
            {
                // Apply capitalization
                if (capitalizeNext && mappedChar.Length == 1)
                {
                    // A multi-letter mapping leaves the flag set, so it carries over to the next
                    // single-letter mapping.
                    mappedChar = mappedChar.ToUpper();
                    capitalizeNext = false;
                }
                
                result.Append(mappedChar);
            }
            else
            {
                // Unknown character - pass through
                result.Append(currentChar);
            }
            
            // Both the mapped and the pass-through branches reach this line, so each call that
            // gets here moves exactly one cell.
            index++;
        }

        // Helper methods
        public static string ExtractWordAroundIndex(string input, int index)
        {
            // Grows left and right from index while neighbours are neither whitespace nor a
            // braille punctuation cell. The cell at index is always included, even if it is a
            // space. For example, in "⠁⠃ ⠉" with index 1 the word is "⠁⠃".
            int start = index;
            int end = index;

            // Find word start (any punctuation character)
            while (start > 0 && !char.IsWhiteSpace(input[start - 1]) && !IsPunctuationBraille(input[start - 1])) start--;
            // Find word end (any punctuation character)  
            while (end < input.Length - 1 && !char.IsWhiteSpace(input[end + 1]) && !IsPunctuationBraille(input[end + 1])) end++;

            return input.Substring(start, end - start + 1);
        }

        /// <summary>
        /// True when the cell just before or just after the span of length cells joins a word.
        /// </summary>
        public static bool IsConnectedToOtherWord(string input, int index, int length)
        {
            bool connectedBefore = index > 0 &&
                                 !char.IsWhiteSpace(input[index - 1]) &&
                                 !IsPunctuationBraille(input[index - 1]);

            bool connectedAfter = index + length < input.Length &&
                                !char.IsWhiteSpace(input[index + length]) &&
                                !IsPunctuationBraille(input[index + length]);

            return connectedBefore || connectedAfter;
        }
        // Note: For braille mode, IsStartInWord, IsMiddleWord, IsEndInWord should work 
        // with the same logic, treating any non-punctuation as connecting
        public static bool IsStartInWord(string input, int index, int length)
        {
            // True when the cell before index joins a word; the cells after the span are not
            // looked at.
            return index > 0 &&
                   !char.IsWhiteSpace(input[index - 1]) &&
                   !IsPunctuationBraille(input[index - 1]);
        }

        public static bool IsMiddleWord(string input, int index, int length)
        {
            bool connectedBefore = index > 0 &&
                                 !char.IsWhiteSpace(input[index - 1]) &&
                                 !IsPunctuationBraille(input[index - 1]);

            bool connectedAfter = index + length < input.Length &&
                                !char.IsWhiteSpace(input[index + length]) &&
                                !IsPunctuationBraille(input[index + length]);

            // Both sides must join, so the span sits strictly inside a word.
            return connectedBefore && connectedAfter;
        }

        public static bool IsEndInWord(string input, int index, int length)
        {
            bool connectedBefore = index > 0 &&
                                   !char.IsWhiteSpace(input[index - 1]) &&
                                   !IsPunctuationBraille(input[index - 1]);

            bool connectedAfter = index + length < input.Length &&
                                  !char.IsWhiteSpace(input[index + length]) &&
                                  !IsPunctuationBraille(input[index + length]);

            // Joined on the left only, so the span closes its word.
            return connectedBefore && !connectedAfter;
        }
        /// <summary>
        /// The set holds six single cells, so a string longer than one cell never matches.
        /// </summary>
        private static bool IsPunctuationBraille(string brailleChar)
        {
            // Common Braille punctuation characters
            var punctuationChars = new HashSet<string>
            {
                "⠲", // . (period) (Unicode: U+2832)
                "⠂", // , (comma)  (Unicode: U+2802)
                "⠖", // ! (exclamation) (Unicode: U+2816)
                "⠦", // ? (question) (Unicode: U+2826)
                "⠆", // ; (semicolon) (Unicode: U+2806)
                "⠒"  // : (colon) (Unicode: U+2812)
            };

            return punctuationChars.Contains(brailleChar);
        }

        private static bool IsPunctuationBraille(char brailleChar)
        {
            return IsPunctuationBraille(brailleChar.ToString());
        }
    }
}
