/*
 * Plain data holders: a section pairs a name with an observable list of character-to-braille pairs
 * that a bound view can list and update.
 */
using System.Collections.ObjectModel;

namespace BraillePrinterApp.ViewModels
{
    public class BrailleMapping
    {
        public string Character { get; set; } = string.Empty;
        public string Braille { get; set; } = string.Empty;
    }

    public class BrailleSection
    {
        public string Name { get; set; } = string.Empty;
        public ObservableCollection<BrailleMapping> Items { get; set; }
    = new ObservableCollection<BrailleMapping>();
    }
}
