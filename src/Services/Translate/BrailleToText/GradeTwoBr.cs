/*
 * Translates Unicode braille back to text with grade 2 contractions, Arabic for "ar" and English
 * for "en". Translate walks the input once. At each index it tries the language's abbreviation
 * matcher (UtilsArBr or UtilsEnBr), then a number sequence, the Arabic ⠧ ligature, a math
 * ligature, and finally a single grade 1 cell via UtilsBr. Each branch advances the index by what
 * it consumed. One capitalizeNext flag is shared: ProcessSingleCharacter sets it on ⠠, and either
 * the English abbreviation branch or a later single letter clears it. A language other than "ar"
 * or "en" gets no abbreviations, only the English letter map.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BraillePrinterApp.Services.Translate;
using BraillePrinterApp.Services.Translate.BrailleToText;

namespace BraillePrinterApp.Services.Translate.BrailleToText
{
    public class GradeTwoBr
    {

        /* ═══════════════════════════════════════
         *  STATIC DICTIONARIES (cached once)
         * ═══════════════════════════════════════ */

        // Load mappings via MapLoader
        private static readonly Dictionary<string, string> ArabicMapBr = MapLoader.LoadMap("ar-gr1-br.json");
        private static readonly Dictionary<string, string> EnglishMapBr = MapLoader.LoadMap("en-gr1-br.json");
        private static readonly Dictionary<string, string> NumbersMapBr = MapLoader.LoadMap("num-br.json");
        /* ═══════════════════════════════════════
         *  MAIN TRANSLATION ROUTINE
         * ═══════════════════════════════════════ */

        public static string Translate(string input, string language)
        {
            // Null and empty input both give an empty string.
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            //–– Select correct literal map by language
            var brailleToTextMap = language == "ar" ? ArabicMapBr
                                 : EnglishMapBr;

            var result = new StringBuilder();
            int index = 0;
            // The flag persists across loop iterations until a contraction or a single letter uses it.
            bool capitalizeNext = false;                               // set when ⠠ is seen

            // Abbreviations are tried before numbers and single cells. A cell that is both a
            // contraction and a letter is therefore read as the contraction whenever the matcher
            // accepts it.
            while (index < input.Length)
            {
/* ------------ 1. Abbreviations --------------- */

    // (a) Arabic abbreviations first
                    if (language == "ar" &&
                        UtilsArBr.TryProcessAbbreviations(input,
                                                        index,
                                                        out var abbreviation,
                                                        out var abbreviationLength))
                    {
                        // abbreviationLength includes a leading ⠤ when one was matched, so the
                        // prefix is consumed together with the key.
                        result.Append(abbreviation);
                        index += abbreviationLength;
                        continue;
                    }

                // (b) English abbreviations
                if (language == "en" &&
                    UtilsEnBr.TryProcessEnglishAbbreviation(input,
                                                            index,
                                                            out var abbrEn,
                                                            out var abbrLenEn))
                {
                    // A ⠠ before the contraction capitalizes its first letter
                    if (capitalizeNext)
                    {
                        // Only the first letter is raised: a contraction read as "the" after ⠠
                        // becomes "The".
                        abbrEn = char.ToUpper(abbrEn[0]) + abbrEn.Substring(1);
                        capitalizeNext = false;
                    }
                    result.Append(abbrEn);
                    // The length counts input cells, which may differ from the length of the text
                    // just appended.
                    index += abbrLenEn;
                    continue;
                }

/* ------------ 2. Fallback literal logic ------------ */

                if (NumbersMapBr.TryGetValue(input[index].ToString(), out var numPunct) && numPunct == "sign")
                {
                    // The helper returns the index past the sign and any digits that follow it.
                    index = UtilsBr.ProcessBrailleNumberSequence(input, index, result, NumbersMapBr);
                    continue;
                }

                // Arabic ligature
                if (language == "ar" &&
                    UtilsArBr.TryGetArabicLigature(input, index, out var ligature))
                {
                    result.Append(ligature);
                    // The ligature is a single cell.
                    index += 1;
                    continue;
                }

                // Math ligature
                if (UtilsBr.TryGetMathLigature(input, index, out var mathLigature))
                {
                    result.Append(mathLigature);
                    // Math ligatures span two cells.
                    index += 2;
                    continue;
                }

                // Single character, as in the Grade-1 flow
                UtilsBr.ProcessSingleCharacter(input,
                                            ref index,
                                            brailleToTextMap,
                                            result,
                                            language,
                                            ref capitalizeNext);
            }

            return result.ToString();
        }
    }


}
