/*
 * Checks the embosser drivers' final output and the model seeding without any window. Emboss sets
 * one driver to a fixed job and returns the text it would send. Index models print each chosen
 * page once, after a setup sequence, without margins. Braillo repeats the chosen pages once per
 * copy and keeps the margins, clipping lines to what its paper holds. The seeding test runs
 * against a fresh database from TestApp.NewDatabase.
 */
using BraillePrinterApp.Data;
using BraillePrinterApp.EmbosserDriver;
using BraillePrinterApp.EmbosserDriver.Braillo.PaperSizeProvider;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services.Formatter;
using Microsoft.EntityFrameworkCore;

namespace BraillePrinterApp.Tests;

public class EmbosserTests
{
    // Copies 2, pages 2..3, duplex, the page number at the bottom and a header.
    private static string Emboss(string type, ProfilePaperLayout layout, string asciiText)
    {
        var driver = EmbosserUtils.GetDriver(type);
        driver.Layout = layout;
        driver.Duplex = true;
        driver.PageNumberingMode = 2;
        driver.StartPage = 2;
        driver.EndPage = 3;
        driver.NumberOfCopies = 2;
        // Body and header are given in ASCII braille and turned into Unicode cells, as the driver
        // expects.
        driver.brailleContent = FormatAsciiDocument.ConvertAsciiToUnicode(asciiText);
        driver.header = FormatAsciiDocument.ConvertAsciiToUnicode("HEAD");
        return driver.GetFinalContent();
    }

    [Fact]
    public void IndexSendsSetupSequenceThenTheChosenPagesWithoutMargins()
    {
        var layout = new ProfilePaperLayout { PaperSize = "A4", CharsPerLine = 10, LinesPerPage = 5, TopMarginInLines = 1, BindingMarginChars = 2 };
        var text = "A\nB\nC\nD\nE\nF\nG\nH\nI";

        // Each page is the header centred in 10 cells, three body lines and the number
        // right-aligned ("#B" after 8 spaces). Page 1, with A to C, is skipped, and the pages
        // appear once although two copies are asked for.
        Assert.Equal("\u001bDTM1,BI2,MC2,DP2,CH10,LP5,PN0;" +
                     "   HEAD\r\nD\r\nE\r\nF\r\n        #B\r\n\f" +
                     "   HEAD\r\nG\r\nH\r\nI\r\n        #C\r\n\f", Emboss(" IndexEverest ", layout, text));
        // Index4x4Pro uses a different setup sequence, but its first chosen page starts in the
        // same way.
        Assert.StartsWith("\u001bDTM1,BI2,MC2,DP2,PW210,PL297,PN0;   HEAD\r\nD\r\n", Emboss("Index4x4Pro", layout, text));
        // Spaces around a known name are accepted, as " IndexEverest " shows, while an unknown
        // name throws.
        Assert.Throws<NotSupportedException>(() => EmbosserUtils.GetDriver("Embosser9000"));
    }

    [Fact]
    public void BrailloRepeatsTheChosenPagesHeldToThePaperLines()
    {
        // 8.5 by 10 inches holds 20 lines, fewer than the layout asks: 17 body lines a page.
        var layout = new ProfilePaperLayout { PaperSize = "8.5 by 10 inches", CharsPerLine = 10, LinesPerPage = 30, TopMarginInLines = 1, BindingMarginChars = 2 };
        var text = string.Join("\n", Enumerable.Range(1, 51).Select(i => "L" + i));

        // A page is the top margin line, the header centred with the 2 binding cells, 17 lines
        // indented by 2 and the number right-aligned. Page 2 starts at L18, after L1 to L17, and
        // page 3 at L35.
        string Page(int number, int firstLine) => "\r\n     HEAD\r\n" +
            string.Concat(Enumerable.Range(firstLine, 17).Select(i => "  L" + i + "\r\n")) +
            "  " + ("#" + (char)('A' + number - 1)).PadLeft(10) + "\r\n\f";
        var pages = Page(2, 18) + Page(3, 35);

        Assert.Equal(pages + pages, Emboss("Braillo300", layout, text));
    }

    [Fact]
    public void SeedingFillsTheSixModelsOnce()
    {
        using var db = new AppDbContext(TestApp.NewDatabase());

        EmbosserSeeder.Seed(db);
        // Seeding twice must not duplicate models: the Single for Braillo300 below would throw on
        // a second row.
        EmbosserSeeder.Seed(db);

        var embossers = db.Embossers.Include(e => e.PaperLayouts).ToList();
        Assert.Equal(6, embossers.Select(e => EmbosserUtils.GetDriver(e.Type).GetType()).Distinct().Count());
        Assert.All(embossers, e => Assert.NotEmpty(e.PaperLayouts));
        // The total matches the sum, so no paper layout row is left without a model.
        Assert.Equal(embossers.Sum(e => e.PaperLayouts.Count), db.PaperLayouts.Count());
        Assert.Equal(PaperSizeProvider.PaperSizes.OrderBy(p => p.Key),
            embossers.Single(e => e.Type == "Braillo300").PaperLayouts
                .Select(l => KeyValuePair.Create(l.PaperSize, l.MaxLinesPerPage)).OrderBy(p => p.Key));
    }
}
