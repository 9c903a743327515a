using System.Diagnostics;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using BraillePrinterApp.Data;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using BraillePrinterApp.Services.Locale;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Views;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp;

public partial class App : Application
{
    /// <summary>
    /// What the windows resolve; set when the framework has initialized.
    /// </summary>
    public static IServiceProvider Services { get; private set; } = null!;

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        LocalizedStrings.SetCulture(SettingsService.Current.Language);
        Services = ConfigureServices();

        var db = Services.GetRequiredService<AppDbContext>();
        db.Database.Migrate();
        EmbosserSeeder.Seed(db);

        // Arabic lays every window out right to left.
        if (ViewModelBase.LanguageSelectionViewModel.FlowDirection == FlowDirection.RightToLeft)
            Styles.Add(new Style(x => x.Is<Window>()) { Setters = { new Setter(Visual.FlowDirectionProperty, FlowDirection.RightToLeft) } });

        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            desktop.MainWindow = new MainWindow();

        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// The settings, language, header and footer are the shared ones ViewModelBase holds, and one
    /// embosser setup serves every window; each editor gets its own view model.
    /// </summary>
    private static ServiceProvider ConfigureServices()
    {
        var dbPath = Path.Combine(Paths.GetAppDataFolder(), "app.db");
        var services = new ServiceCollection();
        services.AddSingleton(new AppDbContext(new DbContextOptionsBuilder<AppDbContext>().UseSqlite($"Data Source={dbPath}").Options));
        services.AddSingleton<AppSettings>(_ => ViewModelBase.AppSettings);
        services.AddSingleton<SettingsViewModel>(_ => ViewModelBase.SettingsViewModel);
        services.AddSingleton<LanguageSelectionViewModel>(_ => ViewModelBase.LanguageSelectionViewModel);
        services.AddSingleton<HeaderViewModel>(_ => ViewModelBase.HeaderViewModel);
        services.AddSingleton<FooterViewModel>(_ => ViewModelBase.FooterViewModel);
        services.AddSingleton<PageNumberingViewModel>();
        services.AddSingleton<SetupEmbosserViewModel>();
        services.AddSingleton<MainWindowViewModel>();
        services.AddTransient<TextToBrailleWindowViewModel>();
        services.AddTransient<BrailleToTextViewModel>();
        services.AddTransient<EditBrailleViewModel>();
        services.AddTransient<QuranSearchViewModel>();
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Starts a new instance of the program and shuts this one down.
    /// </summary>
    public static void Restart()
    {
        Process.Start(Environment.ProcessPath!, Environment.GetCommandLineArgs().Skip(1));
        (Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Shutdown();
    }
}
