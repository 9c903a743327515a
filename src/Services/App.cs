/*
 * Returns the desktop main window, or null when no application is running or its lifetime is not
 * classic desktop.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;

namespace BraillePrinterApp.Services
{
    public static class App
    {
        public static Window? GetTopLevelWindow()
        {
            return (Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
        }
    }
}
