/*
 * Checks the grade 1 and grade 2 translators for English and Arabic in both directions, and that
 * the braille table view model loads its tables. Each row's braille must match exactly, and
 * reading that braille back must give the original text unless the row names a different result.
 */
using BraillePrinterApp.Services.Translate;
using BraillePrinterApp.Services.Translate.BrailleToText;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Tests;

public class TranslationTests
{
    // Each row goes text -> braille and braille -> text, as the editors call the translators.
    // Braille has one set of digit cells, so Arabic-Indic digits read back as 0-9.
    [Theory]
    [InlineData(1, "en", "Hello, World! I have 25 cats.", "⠠⠓⠑⠇⠇⠕⠂ ⠠⠺⠕⠗⠇⠙⠖ ⠠⠊ ⠓⠁⠧⠑ ⠼⠃⠑ ⠉⠁⠞⠎⠲", null)]
    [InlineData(1, "ar", "محمّد، لا يقرأ ٢٠ كتابا.", "⠍⠱⠠⠍⠙⠐ ⠧ ⠊⠟⠗⠌ ⠼⠃⠚ ⠅⠞⠁⠃⠁⠲", "محمّد، لا يقرأ 20 كتابا.")]
    [InlineData(2, "en", "you and the child were standing in kindness, bigger than this.", "⠽ ⠯ ⠮ ⠡ ⠶ ⠌⠯⠬ ⠔ ⠅⠔⠙⠰⠎⠂ ⠃⠊⠶⠻ ⠹⠁⠝ ⠹⠲", null)]
    [InlineData(2, "en", "The Child and You then", "⠠⠮ ⠠⠡ ⠯ ⠠⠽ ⠮⠝", null)]
    [InlineData(2, "ar", "قد يدرسون في المكان مدّة", "⠄ ⠊⠙⠗⠎⠸ ⠖ ⠉⠍⠛ ⠍⠠⠙⠡", null)]
    [InlineData(2, "ar", "تونسيون", "⠞⠺⠝⠎⠊⠸", null)]
    public void TextTranslatesToBrailleAndBack(int grade, string language, string text, string braille, string? back)
    {
        // Grade 1 uses GradeOne and any other grade uses GradeTwo, with the language code "en" or
        // "ar".
        var result = grade == 1 ? GradeOne.Translate(text, language) : GradeTwo.Translate(text, language);
        Assert.Equal(braille, result);

        // The back translation starts from the translator's own output, not from the expected
        // braille.
        var text2 = grade == 1 ? GradeOneBr.Translate(result, language) : GradeTwoBr.Translate(result, language);
        // A null last column means the text must come back unchanged.
        Assert.Equal(back ?? text, text2);
    }

    [Fact]
    public void BrailleTableViewModelLoadsEveryTable()
    {
        var vm = new BrailleTableViewModel();

        // Each of the four lists must have at least one entry.
        Assert.All(new[] { vm.ArabicGrade1Entries, vm.ArabicGrade2Entries, vm.EnglishGrade1Entries, vm.NumberEntries }, Assert.NotEmpty);
        Assert.Contains(vm.ArabicGrade2Entries, m => m.Character == "ون" && m.Braille == "⠸");
        // English grade 2 is grouped in six sections, and the third holds the word contraction for
        // "the".
        Assert.Equal(6, vm.EnglishGrade2Sections.Count);
        Assert.Contains(vm.EnglishGrade2Sections[2].Items, m => m.Character == "the" && m.Braille == "⠮");
    }
}
