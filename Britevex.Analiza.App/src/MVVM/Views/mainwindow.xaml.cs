/*
 * Runs the main window's lifecycle. After the first render it signs the user in, either by reusing
 * an active session or by fetching a user code on a background worker and then the identity. Only
 * then does it start the recurring jobs and move the window to the tray. The
 * _loginSuccessfullyCompleted flag decides what closing means: before sign-in finishes it ends the
 * process, and afterwards it only minimizes. Header events, the tray click and the tray menu all
 * route back through the MainViewModel held in DataContext.
 */
using Britevex.Analiza.App.Controls;
using Britevex.Analiza.App.Controls.Events;
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.MVVM.ViewModels;
using System.ComponentModel;
using System.Windows;
using Telerik.Windows;

namespace Britevex.Analiza.App.MVVM.Views;

public partial class MainWindow : FWindow
{
    /// <summary>
    /// Portal address read from the options at construction and opened through the shell by
    /// GoToMasterPortalCompanies.
    /// </summary>
    private readonly string _masterPortalCompanies;
    /// <summary>
    /// Set once the no-companies message has been shown, so that OnClosing does not follow it with
    /// a running-in-background balloon.
    /// </summary>
    private bool _showMessagecompaniesNoExists;
    /// <summary>
    /// Becomes true only at the end of either sign-in path; until then OnClosing exits the whole
    /// process instead of hiding to the tray.
    /// </summary>
    private bool _loginSuccessfullyCompleted;

    public MainWindow(IApiAnalizaOptions apiAnalizaOptions)
    {
        InitializeComponent();
        LayoutPrincipal.Visibility = Visibility.Collapsed;
        OnMinimized += MinimizedEvent;
        AnalizaHeader.CompanyChangedEvent += (s, a) => CompanyChangedEvent(s, a);
        AnalizaHeader.ClicEmpresasLinkEvent += (s, a) => ClicEmpresasLinkEvent(s, a);
        _masterPortalCompanies = apiAnalizaOptions.MasterPortalCompanies;
        _showMessagecompaniesNoExists = false;
    }

    private void GoToMasterPortalCompanies()
    {
        // UseShellExecute must be true so the address opens with the system's default handler; in
        // .NET it defaults to false, which would try to run the string as an executable.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
        {
            FileName = _masterPortalCompanies,
            UseShellExecute = true
        });
    }

    private void ClicEmpresasLinkEvent(object? s, EventArgs a)
    {
        GoToMasterPortalCompanies();
    }

    /// <summary>
    /// Stores the company on the signed-in user first, then selects the synchronization item and
    /// asks the view model to redirect; nothing happens when DataContext is not a MainViewModel.
    /// </summary>
    private void CompanyChangedEvent(object? s, DtoCompany? a)
    {
        if (DataContext is MainViewModel viewModel)
        {
            viewModel.LoginUser.SelectedCompany = a;
            ResetMenuSelection();

            viewModel.RedirectToWithSecurityBrain();
        }
    }

    private void ResetMenuSelection()
    {
        NavSincronizacionAdd.IsSelected = true;
    }

    /// <summary>
    /// Two outcomes. While sign-in is incomplete or no user is loaded, the close goes ahead, the
    /// tray icon is hidden and the process ends. After sign-in, the close is cancelled and the
    /// window is minimized, so the background synchronization keeps running.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        MainViewModel? viewModel = DataContext as MainViewModel;
        if (!_loginSuccessfullyCompleted || viewModel is null || viewModel.LoginUser is null)
        {
            e.Cancel = false;
            if (viewModel?.NotifyIconViewModel is not null)
            {
                viewModel.NotifyIconViewModel.ShowTrayIcon = false;
            }
            System.Windows.Application.Current?.Shutdown();
            // Environment.Exit ends the process even if other foreground threads are still running
            // after Shutdown.
            Environment.Exit(0);
            return;
        }

        e.Cancel = true;
        this.WindowState = WindowState.Minimized;

        if (!_showMessagecompaniesNoExists)
        {
            NotifyAnalizaIsRunInBackground();
        }

        base.OnClosing(e);
    }

    private void MinimizedEvent(object? sender, EventArgs e)
    {
        NotifyAnalizaIsRunInBackground();
    }

    /// <summary>
    /// When showDialog is true the user must confirm first, and when false it logs out directly;
    /// state is cleared and the application shut down only when Logout reports success.
    /// </summary>
    private async Task CloseSession(bool showDialog)
    {
        if (DataContext is MainViewModel viewModel)
        {
            bool continueLogout = !showDialog;
            if (showDialog)
            {
                continueLogout = System.Windows.MessageBox.Show("¿Estás seguro de cerrar sesión?", "Cerrar sesión", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            }
            if (continueLogout)
            {
                viewModel.Busy("Cerrando sesión");
                if (await viewModel.LoginUser.Logout())
                {
                    viewModel.LoginUser = null;

                    viewModel.LoginSuccess = false;
                    viewModel.Username = string.Empty;
                    viewModel.Useremail = string.Empty;

                    viewModel.Unnocupied();
                    System.Windows.Application.Current.Shutdown();
                }
                else
                {
                    viewModel.Unnocupied();
                    System.Windows.MessageBox.Show("No se pudo cerrar sesión correctamente", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }

    private void NoCompaniesMessage()
    {
        System.Windows.MessageBox.Show(
            "No se encontro ninguna empresa, es necesario contar con al menos una empresa antes de iniciar BriteVex Anticipa.\r\n" +
            "A continuación, será redirigido al portal web donde podrá crear una nueva empresa",
            "Sin empresas",
            MessageBoxButton.OK, MessageBoxImage.Warning);

        GoToMasterPortalCompanies();
        _showMessagecompaniesNoExists = true;
        System.Windows.Application.Current.Shutdown();
    }
    private async void FWindow_ContentRendered(object sender, EventArgs e)
    {
        if (System.Windows.Application.Current != null)
        {
            AnalizaHeader.CloseSessionEvent += async (s, a) => await CloseSession(true);

            if (DataContext is MainViewModel viewModel)
            {
                viewModel.Busy("Iniciando sesión");

                // Without an active session, GetUserCode runs on a BackgroundWorker thread; the
                // completion handler runs back on the UI thread, where the identity is fetched and
                // the view model's properties are set.
                BackgroundWorker bwLogin = new BackgroundWorker();
                bwLogin.DoWork += (s, bwLoginArgs) =>
                {
                    bwLoginArgs.Result = viewModel.LoginUser.GetUserCode();
                };
                bwLogin.RunWorkerCompleted += async (s, bwLoginArgs) =>
                {
                    // Only a true result without error signs in; an error or a false or null result ends the application.
                    if (bwLoginArgs.Error == null && (bool)(bwLoginArgs.Result ?? false))
                    {
                        viewModel.LoginSuccess = await viewModel.LoginUser.GetIdentity(viewModel.LoginUser.UserCode);

                        if (viewModel.LoginUser.IdentidadBritevex != null)
                        {
                            viewModel.Username = viewModel.LoginUser.IdentidadBritevex.Name;
                            viewModel.Useremail = viewModel.LoginUser.IdentidadBritevex.Email;
                        }

                        if (!viewModel.LoginSuccess)
                        {
                            System.Windows.MessageBox.Show("No se pudo iniciar sesión correctamente, se cerrará la aplicación", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                            System.Windows.Application.Current.Shutdown();
                            return;
                        }

                        // Same order as the active-session path: redirect, register recurring
                        // jobs, await the job status, queue a refresh, clear the busy state, then
                        // mark sign-in complete and move to the tray.
                        viewModel.RedirectToWithSecurityBrain();

                        viewModel.AddRecurringJobs();
                        await viewModel.GetStatusLoadFilesJob();

                        viewModel.EnqueueRefreshOperation();

                        viewModel.Unnocupied();
                        _loginSuccessfullyCompleted = true;
                        ActivateTrayIcon();
                    }
                    else
                    {
                        viewModel.Unnocupied();
                        System.Windows.MessageBox.Show("No se pudo iniciar sesión correctamente, se cerrará la aplicación", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                        System.Windows.Application.Current.Shutdown();
                    }
                };

                // An existing session skips the background worker and reuses the stored identity.
                if (await viewModel.LoginUser.HasSessionActive())
                {
                    viewModel.LoginSuccess = true;
                    viewModel.Username = viewModel.LoginUser.IdentidadBritevex.Name;
                    viewModel.Useremail = viewModel.LoginUser.IdentidadBritevex.Email;
                    viewModel.RedirectToWithSecurityBrain();

                    viewModel.AddRecurringJobs();
                    await viewModel.GetStatusLoadFilesJob();

                    viewModel.EnqueueRefreshOperation();

                    viewModel.Unnocupied();
                    _loginSuccessfullyCompleted = true;
                    ActivateTrayIcon();
                }
                else
                {
                    bwLogin.RunWorkerAsync();
                }
            }
        }
    }

    /// <summary>
    /// Hides the window completely (minimized, off the taskbar, hidden) and turns on the tray icon
    /// with a balloon; any exception from showing the balloon is caught and discarded.
    /// </summary>
    private void ActivateTrayIcon()
    {
        if (DataContext is MainViewModel viewModel)
        {
            this.WindowState = WindowState.Minimized;
            this.ShowInTaskbar = false;
            this.Visibility = Visibility.Hidden;

            viewModel.NotifyIconViewModel.BalloonText = "La sincronización automatica con el ADD se encuentra activa";
            viewModel.NotifyIconViewModel.BalloonTitle = "Seguimos trabajando...";
            viewModel.NotifyIconViewModel.ShowTrayIcon = true;

            try
            {
                radNotifyIconAnaliza.ShowBalloonTip(10);
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Used on minimize and on a cancelled close: sets the balloon text, removes the taskbar
    /// button, turns the tray icon on if it was off, then shows the balloon.
    /// </summary>
    private void NotifyAnalizaIsRunInBackground()
    {
        if (DataContext is MainViewModel viewModel)
        {
            viewModel.NotifyIconViewModel.BalloonText = "Sincronizando documentos entre ADD y Anticipa";
            viewModel.NotifyIconViewModel.BalloonTitle = "¡Trabajando en segundo plano!";

            ShowInTaskbar = false;
            if (!viewModel.NotifyIconViewModel.ShowTrayIcon)
            {
                viewModel.NotifyIconViewModel.ShowTrayIcon = true;
            }
            radNotifyIconAnaliza.ShowBalloonTip(10);
        }
    }



    private void FWindow_Loaded(object sender, RoutedEventArgs e)
    {

    }

    private void radNotifyIconAnaliza_TrayIconMouseClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // Only a completed left click restores the window; other buttons are ignored here.
        if (e.ChangedButton == System.Windows.Input.MouseButton.Left
            && e.LeftButton == System.Windows.Input.MouseButtonState.Released)
        {
            ShowMainWindow();
        }
    }

    /// <summary>
    /// Shared by the tray click and the menu item: shows the hidden window and its layout,
    /// maximizes it, puts it back on the taskbar and brings it to the front.
    /// </summary>
    private void ShowMainWindow()
    {
        Show();
        LayoutPrincipal.Visibility = Visibility.Visible;
        WindowState = WindowState.Maximized;
        ShowInTaskbar = true;
        Activate();
    }

    private void VerGestorClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
    {
        ShowMainWindow();
    }

    /// <summary>
    /// The tray menu logs out without the confirmation dialog that the header's logout uses.
    /// </summary>
    private async void CerrarSesionClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
    {
        await CloseSession(false);
    }
}
