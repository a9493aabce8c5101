/*
 * The program's start: the generic host from appsettings.json (next to the program) with everything below the
 * UI (AddBritevexAnalizaHost) and the screens, the database migrated, the host (Hangfire's server) started and
 * MainWindow shown through WindowManager; the window then signs in and adds the recurring jobs.
 */
using System.Windows;
using Britevex.Analiza.App.Infrastructure.DependencyInjection;
using Britevex.Analiza.App.MVVM.ViewModels;
using Britevex.Analiza.App.MVVM.Views;
using Britevex.Analiza.App.Services;
using Britevex.Analiza.App.Services.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Britevex.Analiza.App;

public partial class App : System.Windows.Application
{
    /// <summary>
    /// Stays null until OnStartup builds it; the null check in OnExit covers an exit that happens
    /// before then.
    /// </summary>
    private IHost _host;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        // The content root is set to the program's folder so appsettings.json is read from next to
        // the program, whatever the working directory. View models are singletons, so every
        // request gets the same instance. Views are transient, so each request builds a new
        // control.
        _host = Host.CreateDefaultBuilder(e.Args)
            .UseContentRoot(AppContext.BaseDirectory)
            .ConfigureServices((context, services) => services
                .AddBritevexAnalizaHost(context.Configuration)
                .AddSingleton<WindowMapper>()
                .AddSingleton<IViewManager, ViewManager>()
                .AddSingleton<IWindowManager, WindowManager>()
                .AddSingleton<ViewModelLocator>()
                .AddSingleton<MainViewModel>()
                .AddSingleton<CompaniesViewModel>()
                .AddSingleton<DashboardViewModel>()
                .AddSingleton<GestorXmlViewModel>()
                .AddSingleton<IndicadoresViewModel>()
                .AddSingleton<ConexionesViewModel>()
                .AddSingleton<ConfiguracionesViewModel>()
                .AddSingleton<SincronizacionAddViewModel>()
                .AddSingleton<AuditorViewModel>()
                .AddSingleton<MainWindow>()
                .AddTransient<DashboardView>()
                .AddTransient<GestorXmlView>()
                .AddTransient<IndicadoresView>()
                .AddTransient<ConexionesView>()
                .AddTransient<ConfiguracionesView>()
                .AddTransient<SincronizacionAddView>()
                .AddTransient<AuditorView>())
            .Build();

        // The migration runs before Start so the database schema is current before the host's
        // background services begin to use it.
        _host.Services.MigrateBritevexAnaliza();
        _host.Start();
        // The main window is not built here. The window manager picks and shows it from the
        // MainViewModel it is given.
        _host.Services.GetRequiredService<IWindowManager>().ShowWindow(_host.Services.GetRequiredService<MainViewModel>());
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // Disposing the host also disposes its service provider and the singletons it created.
        _host?.Dispose();
        base.OnExit(e);
    }
}
