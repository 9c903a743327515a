/*
 * Uses a two-step page-numbering choice. The view edits TempLocation, and ApplyChanges then copies
 * it into SelectedLocation and into the numeric PageNumberingMode. Both of those have private
 * setters, so only the constructor and ApplyChanges can change them. Every setter raises
 * PropertyChanged only when the value actually changes.
 */
using System.ComponentModel;
using System.Data.SqlTypes;
using BraillePrinterApp.Services;
using System.Collections.Generic;
using BraillePrinterApp.Models;

namespace BraillePrinterApp.ViewModels
{
    public class PageNumberingViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _selectedLocation;
        /// <summary>
        /// Mode codes as ApplyChanges assigns them: 1 for top, 2 for bottom, and 0 for anything
        /// else.
        /// </summary>
        private int _pageNumberingMode;

        public string SelectedLocation
        {
            get => _selectedLocation;
            // Kept private so the committed location changes only through ApplyChanges.
            private set
            {
                if (_selectedLocation != value)
                {
                    _selectedLocation = value;
                    OnPropertyChanged(nameof(SelectedLocation));
                }
            }
        }

        public int PageNumberingMode
        {
            get => _pageNumberingMode;
            private set
            {
                if (_pageNumberingMode != value)
                {
                    _pageNumberingMode = value;
                    OnPropertyChanged(nameof(PageNumberingMode));
                }
            }
        }

        /// <summary>
        /// Holds the uncommitted choice, separate from SelectedLocation until ApplyChanges runs.
        /// </summary>
        private string _tempLocation = "Bottom"; // Temporary selection

        public string TempLocation
        {
            get => _tempLocation;
            set
            {
                if (_tempLocation != value)
                {
                    _tempLocation = value;
                    OnPropertyChanged(nameof(TempLocation));
                }
            }
        }

        public List<string> AvailableLocation { get; } = ["None", "Top", "Bottom"];

        /// <summary>
        /// Mode 2 and "Bottom" match each other, as ApplyChanges would pair them. TempLocation is
        /// already "Bottom" from its initializer, so that assignment raises nothing.
        /// </summary>
        public PageNumberingViewModel()
        {
            PageNumberingMode = 2;
            SelectedLocation = "Bottom"; // Default selection
            TempLocation = "Bottom"; // Default selection
        }

        /// <summary>
        /// The match is exact and case-sensitive. "Top" gives 1, while "top", "None" or null give
        /// 0.
        /// </summary>
        public void ApplyChanges()
        {
            // Set SelectedLocation to the value of TempLocation
            SelectedLocation = TempLocation;
            PageNumberingMode = TempLocation switch
            {
                "Top" => 1, // Numbers at the top of the page
                "Bottom" => 2, // Numbers at the bottom of the page
                _ => 0 // Default mode for unrecognized locations
            };
        }


        /// <summary>
        /// If no name is passed, the caller's member name is used.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
