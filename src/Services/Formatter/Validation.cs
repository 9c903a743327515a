namespace BraillePrinterApp.Services.Formatter
{
    /// <summary>
    /// Keeps a layout within what the embosser's paper holds.
    /// </summary>
    public static class Validation
    {
        /// <summary>
        /// When characters per line plus the binding margin pass the maximum, the margin is kept
        /// (up to the maximum) and the characters per line take what is left.
        /// </summary>
        public static (int charsPerLine, int bindingMargin) PageWidthValidation(int charsPerLine, int bindingMargin, int maxCharsPerLine)
        {
            return FitWithin(charsPerLine, bindingMargin, maxCharsPerLine);
        }

        /// <summary>
        /// When lines per page plus the top margin pass the maximum, the margin is kept (up to the
        /// maximum) and the lines per page take what is left.
        /// </summary>
        public static (int linesPerPage, int topMargin) PageHeightValidation(int linesPerPage, int topMargin, int maxLinesPerPage)
        {
            return FitWithin(linesPerPage, topMargin, maxLinesPerPage);
        }

        private static (int, int) FitWithin(int value, int margin, int max)
        {
            if (value + margin <= max)
                return (value, margin);

            int keptMargin = Math.Clamp(margin, 0, max);
            return (max - keptMargin, keptMargin);
        }
    }
}
