/*
 * Translates Unicode braille cells back to grade 1 text, using the Arabic map for "ar" and the
 * English map otherwise. Translate scans left to right. At each index it tries, in order, the
 * Arabic ⠧ ligature, a two-cell math ligature, a number sequence after a number sign, and finally
 * a single mapped cell. Each branch advances the index itself. capitalizeNext carries a pending
 * capital sign from one ProcessSingleCharacter call to the next letter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BraillePrinterApp.Services.Translate;
using BraillePrinterApp.Services.Translate.BrailleToText;

namespace BraillePrinterApp.Services.Translate.BrailleToText
{
    public static class GradeOneBr
    {
        // Load via MapLoader
        private static readonly Dictionary<string, string> ArabicMapBr = MapLoader.LoadMap("ar-gr1-br.json");
        private static readonly Dictionary<string, string> EnglishMapBr = MapLoader.LoadMap("en-gr1-br.json");
        private static readonly Dictionary<string, string> NumbersMapBr = MapLoader.LoadMap("num-br.json");

        public static string Translate(string input, string language)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Any language code other than "ar" falls back to the English map.
            var brailleToTextMap = language == "ar" ? ArabicMapBr : EnglishMapBr;
            var result = new StringBuilder();
            int index = 0;
            bool capitalizeNext = false;

            while (index < input.Length)
            {
                // 1. Try Arabic ligature
                if (language == "ar" && UtilsArBr.TryGetArabicLigature(input, index, out var ligature))
                {
                    result.Append(ligature);
                    // The ligature is one cell wide.
                    index += 1;
                    continue;
                }
                // try math ligature
                if (UtilsBr.TryGetMathLigature(input, index, out var mathLigature))
                {
                    result.Append(mathLigature);
                    // Both math ligatures are two cells long.
                    index += 2;
                    continue;
                }
                // 2. Try numbers
                if (NumbersMapBr.TryGetValue(input[index].ToString(), out var numPunct) && numPunct == "sign")
                {
                    // The sign was just confirmed, so the helper always returns an index past it,
                    // and the loop cannot stall here.
                    index = UtilsBr.ProcessBrailleNumberSequence(input, index, result, NumbersMapBr);
                    continue;
                }

                // 3. Single character
                UtilsBr.ProcessSingleCharacter(input, ref index, brailleToTextMap, result, language, ref capitalizeNext);
            }

            return result.ToString();
        }
    }
}
