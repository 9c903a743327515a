/*
 * Holds the copy count and page selection for an embossing job, with change notification for
 * binding. The setters keep PrintAllPages and PrintPageRange from both being true, and keep
 * StartPage no greater than EndPage when both are set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BraillePrinterApp.ViewModels;

public class EmbossCopiesViewModel : INotifyPropertyChanged
{
    private int _numberOfCopies = 1;
    private bool _printAllPages = true;
    private bool _printPageRange = false;
    private int? _startPage = null;
    private int? _endPage = null;

    public int NumberOfCopies
    {
        get => _numberOfCopies;
        set
        {
            // Assigning the current value raises no event. No range check is applied to the count.
            if (_numberOfCopies != value)
            {
                _numberOfCopies = value;
                OnPropertyChanged();
            }
        }
    }

    public bool PrintAllPages
    {
        get => _printAllPages;
        set
        {
            if (_printAllPages != value)
            {
                _printAllPages = value;
                OnPropertyChanged();

                // Turning all pages on clears the range flag directly. Turning it off does not set
                // the range flag, so both flags can end up false.
                if (value && _printPageRange)
                {
                    _printPageRange = false;
                    OnPropertyChanged(nameof(PrintPageRange));
                }
            }
        }
    }

    public bool PrintPageRange
    {
        get => _printPageRange;
        set
        {
            if (_printPageRange != value)
            {
                _printPageRange = value;
                OnPropertyChanged();

                if (value && _printAllPages)
                {
                    _printAllPages = false;
                    OnPropertyChanged(nameof(PrintAllPages));
                }
            }
        }
    }

    public int? StartPage
    {
        get => _startPage;
        set
        {
            if (_startPage != value)
            {
                _startPage = value;
                OnPropertyChanged();

                // A comparison with a null operand is false, so no adjustment happens while either
                // page is unset. Example: if EndPage is 3 and StartPage is set to 5, EndPage
                // becomes 5 through its setter.
                if (_endPage < _startPage)
                {
                    EndPage = _startPage;
                }
            }
        }
    }

    public int? EndPage
    {
        get => _endPage;
        set
        {
            if (_endPage != value)
            {
                _endPage = value;
                OnPropertyChanged();

                // Example: if StartPage is 5 and EndPage is set to 2, StartPage becomes 2. The
                // field is written directly, so StartPage's own adjustment does not run again.
                if (_endPage < _startPage)
                {
                    _startPage = _endPage;
                    OnPropertyChanged(nameof(StartPage));
                }
            }
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
