/*
 * Translates text to braille with contractions: before character-by-character work it tries whole
 * Arabic or English abbreviations at the current position, then falls back to the same steps as
 * grade one, namely digit runs, Arabic ligatures, math ligatures, Arabic shadda pairs, punctuation
 * and single characters. The character tables are the same grade one JSON files, loaded once when
 * the class is first used, and each branch advances the index by the length it consumed.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace BraillePrinterApp.Services.Translate
{
    public static class GradeTwo
    {


        // Load character maps from JSON
        private static readonly Dictionary<string, string> ArabicMap = MapLoader.LoadMap("ar-gr1.json");
        private static readonly Dictionary<string, string> EnglishMap = MapLoader.LoadMap("en-gr1.json");
        private static readonly Dictionary<string, string> NumbersMap = MapLoader.LoadMap("num.json");
        public static string Translate(string input, string language)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Only "ar" selects the Arabic table; abbreviations are tried only for "ar" and "en",
            // so any other language gets plain English-table translation.
            var charEncode = language == "ar" ? ArabicMap : EnglishMap;

            var result = new StringBuilder();
            int index = 0;

            while (index < input.Length)
            {
                // Check for Arabic abbreviations first
                if (language == "ar" && UtilsAr.TryProcessAbbreviations(input, index, out string arabicLigature, out int arabicLength))
                {
                    result.Append(arabicLigature);
                    // arabicLength is the number of input characters the matched abbreviation
                    // covers, so the whole match is skipped at once.
                    index += arabicLength;
                }
                else if (language == "en" && UtilsEn.TryProcessEnglishAbbreviation(input, index, out string translated, out int matchLength))
                {
                    // Only the abbreviation's first character is checked, so one capital sign ⠠
                    // precedes the contraction even if more of the matched letters are upper case.
                    if (char.IsUpper(input[index]))
                        result.Append("⠠");
                    result.Append(translated);
                    index += matchLength;
                }


                else if (char.IsDigit(input[index]))
                {
                    index = Utils.ProcessNumberSequence(input, index, result, NumbersMap);
                }
                else if (language == "ar" && UtilsAr.TryGetArabicLigature(input, index, out string ligature))
                {
                    result.Append(ligature);
                    index += 2;
                    continue;
                }

                // Check for mathematical ligatures
                else if (Utils.TryGetMathLigature(input, index, out string mathLigature))
                {
                    result.Append(mathLigature);
                    index += 2;
                    continue;
                }


                else if (language == "ar" && UtilsAr.HandleShadda(input, index, out string arabicLetter))
                {
                    result.Append(arabicLetter);
                    index += 2;
                }

                // Handle punctuation spacing
                else if (Utils.IsPunctuation(input[index]))
                {
                    // Remove preceding space if it exists
                    while (result.Length > 0 && result[result.Length - 1] == ' ')
                    {
                        // Trailing spaces are removed before punctuation is encoded, the same
                        // spacing rule grade one applies.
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
