/*
 * Translates text to uncontracted braille one position at a time, using Arabic or English
 * character tables plus a number table loaded once from JSON when the class is first used. Each
 * step tries, in order, an Arabic two-character ligature, a math ligature, a digit run, an Arabic
 * shadda pair, punctuation, and finally a single character, and advances the index by however much
 * input it consumed.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace BraillePrinterApp.Services.Translate
{
    public static class GradeOne
    {
        // Load character maps from JSON
        private static readonly Dictionary<string, string> ArabicMap = MapLoader.LoadMap("ar-gr1.json");
        private static readonly Dictionary<string, string> EnglishMap = MapLoader.LoadMap("en-gr1.json");
        private static readonly Dictionary<string, string> NumbersMap = MapLoader.LoadMap("num.json");
        public static string Translate(string input, string language)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Any language other than "ar" uses the English table.
            var charEncode = language == "ar" ? ArabicMap : EnglishMap;

            var result = new StringBuilder();
            int index = 0;

            while (index < input.Length)
            {
                // Handle potential ligatures
                if (language == "ar" && UtilsAr.TryGetArabicLigature(input, index, out string ligature))
                {
                    result.Append(ligature);
                    index += 2;
                    continue;
                }

                if (Utils.TryGetMathLigature(input, index, out string mathLigature))
                {
                    result.Append(mathLigature);
                    index += 2;
                    continue;
                }

                else if (char.IsDigit(input[index]))
                {
                    // The digit-run helper returns the index just past the number, so the loop
                    // resumes after it.
                    index = Utils.ProcessNumberSequence(input, index, result, NumbersMap);
                }
                else if (language == "ar" && UtilsAr.HandleShadda(input, index, out string arabicLetter))
                {
                    result.Append(arabicLetter);
                    index += 2;
                    continue;
                }
                else if (Utils.IsPunctuation(input[index]))
                {
                    // Remove preceding space if it exists
                    while (result.Length > 0 && result[result.Length - 1] == ' ')
                    {
                        // Every space already emitted before a punctuation mark is dropped, so
                        // "word ." yields the word followed directly by the period's braille.
                        result.Remove(result.Length - 1, 1); // Remove the last space
                    }

                    // Process the punctuation as normal
                    Utils.ProcessSingleCharacter(input, ref index, charEncode, result, language);
                }

                else
                {
                    Utils.ProcessSingleCharacter(input, ref index, charEncode, result, language);
                }
            }

            return result.ToString();
        }


    }
}
