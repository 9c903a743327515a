namespace BraillePrinterApp.Services.Formatter
{
    /// <summary>
    /// Converts between Unicode braille (U+2800 block) and North American ASCII braille, the
    /// character set of .brf files. Spaces, line breaks and form feeds pass through unchanged.
    /// </summary>
    public static class FormatAsciiDocument
    {
        // The ASCII character of each six-dot cell, in the order U+2800..U+283F.
        private const string AsciiCells = " A1B'K2L@CIF/MSP\"E3H9O6R^DJG>NTQ,*5<-U8V.%[$+X!&;:4\\0Z7(_?W]#Y)=";

        /// <summary>
        /// Lower-case letters are read as the same cells as upper case; characters outside the
        /// table are kept.
        /// </summary>
        public static string ConvertAsciiToUnicode(string ascii)
        {
            var chars = ascii.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                int index = chars[i] == ' ' ? -1 : AsciiCells.IndexOf(char.ToUpperInvariant(chars[i]));
                if (index >= 0)
                    chars[i] = (char)(0x2800 + index);
            }
            return new string(chars);
        }

        /// <summary>
        /// The blank cell becomes a space; dots 7 and 8 are dropped; other characters are kept.
        /// Null input gives null.
        /// </summary>
        public static string? ConvertToAsciiBrf(string unicodeBraille)
        {
            if (unicodeBraille == null)
                return null;

            var chars = unicodeBraille.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] >= '\u2800' && chars[i] <= '\u28FF')
                    chars[i] = AsciiCells[(chars[i] - 0x2800) & 0x3F];
            }
            return new string(chars);
        }
    }
}
