/*
 * Checks the formatting helpers without any window: paging a BRF document, paginating lines for
 * duplex, converting between ASCII and Unicode braille, and bringing a layout within the paper's
 * maximum. Each test works on small layouts so the page contents can be written out exactly.
 */
using BraillePrinterApp.Models;
using BraillePrinterApp.Services.Formatter;

namespace BraillePrinterApp.Tests;

public class FormatterTests
{
    [Fact]
    public void BrfDocumentIsPagedWithHeaderFooterAndNumbers()
    {
        var layout = new ProfilePaperLayout { CharsPerLine = 10, LinesPerPage = 6, TopMarginInLines = 1, BindingMarginChars = 2 };
        var text = string.Join(" ", Enumerable.Repeat("ABCD EF", 8)) + "\r\nLASTLINEIS";

        // Argument 2 puts the page number on the bottom line of each page.
        var pages = BrailleDocumentFormatter.FormatAsciiBrfDocument(text, layout, 2, "HEAD", "FOOT").Split('\f');

        // Each "ABCD EF" takes 7 of the 10 cells, so two cannot share a line. The 8 words fill 2
        // body lines on each of 4 pages, and LASTLINEIS goes on a fifth.
        Assert.Equal(5, pages.Length);
        for (int i = 0; i < pages.Length; i++)
        {
            var lines = pages[i].Split('\n');
            Assert.Equal(6, lines.Length);
            Assert.Equal("", lines[0]);
            Assert.Equal("     HEAD", lines[1]);
            Assert.Equal("     FOOT", lines[4]);
            Assert.Equal("  " + ("#" + (char)('A' + i)).PadLeft(10), lines[5]);
            // No line is longer than the 10 characters plus the 2 binding cells.
            Assert.All(lines, l => Assert.True(l.Length <= 12));
        }
        Assert.Equal(new[] { "  ABCD EF", "  ABCD EF" }, pages[0].Split('\n')[2..4]);
        Assert.Equal("  LASTLINEIS", pages[4].Split('\n')[2]);
        Assert.Equal("", pages[4].Split('\n')[3]);
    }

    [Fact]
    public void PageNumberAtTopAndBackPagesUnindentedInDuplex()
    {
        var layout = new ProfilePaperLayout { CharsPerLine = 8, LinesPerPage = 2, BindingMarginChars = 1 };
        var pages = BrailleDocumentFormatterUtils.PaginateLines(new List<string> { "A", "B" }, layout, true, 1, null, null);

        // With numbering at the top, the front page is indented by the binding cell: 7 spaces
        // before "#A", then " A". The back page has no indent: 6 spaces before "#B", then "B".
        Assert.Equal(new[] { "       #A\n A", "      #B\nB" }, pages);
    }

    [Fact]
    public void AsciiAndUnicodeBrailleConvertBothWays()
    {
        // Lower-case ASCII reads the same as upper case, and line feeds and form feeds pass
        // through unchanged.
        Assert.Equal("⠓⠑⠇⠇⠕ ⠼⠁⠃\n⠠⠮\f", FormatAsciiDocument.ConvertAsciiToUnicode("HEllo #ab\n,!\f"));
        // The blank cell ⠀ becomes a space, and output letters are upper case.
        Assert.Equal("HELLO #AB\n,!\f", FormatAsciiDocument.ConvertToAsciiBrf("⠓⠑⠇⠇⠕⠀⠼⠁⠃\n⠠⠮\f"));
    }

    [Fact]
    public void ValidationBringsLayoutWithinTheMaximum()
    {
        // 40 + 4 exceeds 42, so the width shrinks to 42 - 4 = 38. Likewise 28 + 2 exceeds 27,
        // giving 25. 30 + 2 fits in 42 and is kept.
        Assert.Equal((38, 4), Validation.PageWidthValidation(40, 4, 42));
        Assert.Equal((25, 2), Validation.PageHeightValidation(28, 2, 27));
        Assert.Equal((30, 2), Validation.PageWidthValidation(30, 2, 42));
    }
}
