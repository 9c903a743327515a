/*
 * Defines two data shapes with identical properties, a verse and a search result. Each holds sura
 * and aya numbers, the sura name, and the verse text as AyaTshkel and AyaNoTshkel. String
 * properties default to empty rather than null.
 */
namespace BraillePrinterApp.ViewModels
{
    public class QuranVerse
    {
        public int SuraNumber { get; set; }
        public int AyaNumber { get; set; }
        public string SuraName { get; set; } = string.Empty;
        public string AyaTshkel { get; set; } = string.Empty;
        public string AyaNoTshkel { get; set; } = string.Empty;
    }

    public class QuranSearchResult
    {
        public int SuraNumber { get; set; }
        public int AyaNumber { get; set; }
        public string SuraName { get; set; } = string.Empty;
        public string AyaTshkel { get; set; } = string.Empty;
        public string AyaNoTshkel { get; set; } = string.Empty;
    }
}
