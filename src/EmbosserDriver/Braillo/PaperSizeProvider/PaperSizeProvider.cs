/*
 * Maps paper-size labels to one integer per size, read through a public static dictionary keyed by
 * the exact label text.
 */
using System.Collections.Generic;

namespace BraillePrinterApp.EmbosserDriver.Braillo.PaperSizeProvider
{
    public static class PaperSizeProvider
    {
        /// <summary>
        /// The default string comparer is used, so a lookup must match a label's case and spacing
        /// exactly.
        /// </summary>
        public static readonly Dictionary<string, int> PaperSizes = new Dictionary<string, int>
        {
            {"11.5 by 11 inches", 22},
            {"11.5 by 12 inches", 24},
            {"8.5 by 10 inches", 20},
            {"8.5 by 12 inches", 24},
            {"A4", 23},
            {"Letter (8.5 by 11 inches)", 22}
        };
    }
}
