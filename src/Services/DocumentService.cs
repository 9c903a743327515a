/*
 * Static text-case helpers: one rewrites a string so each whitespace-separated word starts
 * upper-case and continues lower-case, the other checks whether text already follows that pattern,
 * judging letters only.
 */
namespace BraillePrinterApp.Services;

public class DocumentService
{
    /// <summary>
    /// Any whitespace character starts a new word, so "hELLO wORLD" becomes "Hello World"; the
    /// first non-whitespace character is the one upper-cased even if it is not a letter, so "(abc"
    /// stays "(abc".
    /// </summary>
    public static string ToTitleCase(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        var result = new System.Text.StringBuilder();
        bool newWord = true;
        foreach (char c in text)
        {
            if (char.IsWhiteSpace(c))
            {
                result.Append(c);
                newWord = true;
                continue;
            }
            result.Append(newWord ? char.ToUpperInvariant(c) : char.ToLowerInvariant(c));
            newWord = false;
        }
        return result.ToString();
    }

    public static bool IsTitleCase(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;

        bool newWord = true;
        foreach (var c in text)
        {
            if (char.IsWhiteSpace(c))
            {
                newWord = true;
                continue;
            }
            // Non-letters are skipped without clearing newWord, so in "(Abc" the A is still
            // checked as the word's first letter; text with no letters returns true, while null or
            // empty text returns false.
            if (!char.IsLetter(c))
                continue;

            if (newWord)
            {
                if (!char.IsUpper(c))
                    return false;
                newWord = false;
            }
            else
            {
                if (!char.IsLower(c))
                    return false;
            }
        }
        return true;
    }
}
