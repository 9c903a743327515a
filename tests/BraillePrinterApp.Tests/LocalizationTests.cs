/*
 * Checks LocalizedStrings lookups as the chosen culture changes. SetCulture changes state that is
 * shared between calls, so each test sets the culture it needs before calling Get. A missing key
 * comes back wrapped in exclamation marks instead of failing.
 */
using BraillePrinterApp.Services.Locale;
using Xunit;

namespace BraillePrinterApp.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void Get_ReturnsTextOfChosenLanguage()
        {
            LocalizedStrings.SetCulture("English");
            Assert.Equal("OK", LocalizedStrings.Get("OkButton"));

            LocalizedStrings.SetCulture("Arabic");
            Assert.Equal("موافق", LocalizedStrings.Get("OkButton"));

            // The system language is the same whichever language was chosen before it.
            LocalizedStrings.SetCulture("English");
            LocalizedStrings.SetCulture("System");
            var system = LocalizedStrings.Get("OkButton");
            LocalizedStrings.SetCulture("Arabic");
            LocalizedStrings.SetCulture("System");
            // Choosing "System" after English or after Arabic gives the same text, so the earlier
            // choice does not carry over.
            Assert.Equal(system, LocalizedStrings.Get("OkButton"));
        }

        [Fact]
        public void Get_MissingKey_ReturnsMarkedKey()
        {
            LocalizedStrings.SetCulture("English");
            Assert.Equal("!!NoSuchKey!!", LocalizedStrings.Get("NoSuchKey"));
        }
    }
}
