/*
 * Runs the app's main window as a tray-resident shell around the MainViewModel taken from
 * DataContext. On first render it either reuses an active session or runs the code-based sign-in
 * on a background worker. After either path it loads companies, navigates, registers recurring
 * jobs, reads the load-files job status and queues a refresh. While someone is signed in, closing
 * only minimizes to the tray with a balloon notice, and the tray icon and its menu restore the
 * window or sign out. Having no companies sends the user to the portal address from the options
 * and shuts the app down.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Britevex.Analiza.App.Controls.Events;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.MVVM.ViewModels;
using Telerik.Windows;
using Application = System.Windows.Application;

namespace Britevex.Analiza.App.MVVM.Views
{
    public partial class MainWindow
    {
        /// <summary>
        /// Opened through the shell by GoToMasterPortalCompanies, both from the header link and
        /// after the no-companies warning.
        /// </summary>
        private readonly string _masterPortalCompanies;
        /// <summary>
        /// Set only by NoCompaniesMessage, just before Shutdown, so OnClosing skips the background
        /// balloon on that path.
        /// </summary>
        private bool _showMessagecompaniesNoExists;

        /// <summary>
        /// Header events are forwarded to private handlers, and every minimize raises the tray
        /// notice through MinimizedEvent.
        /// </summary>
        public MainWindow(IApiAnalizaOptions apiAnalizaOptions)
        {
            InitializeComponent();
            OnMinimized += MinimizedEvent;
            AnalizaHeader.CompanyChangedEvent += (s, a) => CompanyChangedEvent(s, a);
            AnalizaHeader.ClicEmpresasLinkEvent += (s, a) => ClicEmpresasLinkEvent(s, a);
            _masterPortalCompanies = apiAnalizaOptions.MasterPortalCompanies;
            _showMessagecompaniesNoExists = false;
        }

        private void GoToMasterPortalCompanies()
        {
            // UseShellExecute must be true on .NET 8 for a URL or document to open in its
            // registered handler instead of being started as an executable.
            Process.Start(new ProcessStartInfo
            {
                FileName = _masterPortalCompanies,
                UseShellExecute = true
            });
        }

        private void ClicEmpresasLinkEvent(object s, EventArgs a)
        {
            GoToMasterPortalCompanies();
        }

        /// <summary>
        /// The company is stored on LoginUser before RedirectToWithSecurityBrain runs, so the
        /// redirect sees the new selection, and the menu goes back to Gestor XML first.
        /// </summary>
        private void CompanyChangedEvent(object s, DtoCompany a)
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
            NavGestorXml.IsSelected = true;
            NavConfiguracion.IsSelected = false;
            NavSincronizacionAdd.IsSelected = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // When LoginUser is null the window really closes; CloseSession clears it before
            // Shutdown for this reason. In every other case, including a DataContext that is not a
            // MainViewModel, closing is cancelled and the window is minimized.
            if (DataContext is MainViewModel viewModel && viewModel.LoginUser == null)
                return;

            e.Cancel = true;
            WindowState = WindowState.Minimized;
            if (!_showMessagecompaniesNoExists)
            {
                NotifyAnalizaIsRunInBackground();
            }
            // Subscribers to Closing still run, but they see Cancel already set to true.
            base.OnClosing(e);
        }

        private void MinimizedEvent(object? sender, EventArgs e)
        {
            NotifyAnalizaIsRunInBackground();
        }

        /// <summary>
        /// showDialog true (header) asks for a yes/no confirmation, and false (tray menu) signs out
        /// at once. Fields are cleared and the app shuts down only when Logout returns true.
        /// </summary>
        private async Task CloseSession(bool showDialog)
        {
            if (DataContext is not MainViewModel viewModel) return;

            var closeSession = !showDialog;
            if (showDialog)
            {
                closeSession = MessageBox.Show(
                    "¿Estás seguro de cerrar sesión?",
                    "Cerrar sesión",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question
                ) == MessageBoxResult.Yes;
            }

            if (!closeSession) return;
            
            viewModel.Busy("Cerrando sesión");
            if (await viewModel.LoginUser!.Logout())
            {
                viewModel.LoginUser = null;
                viewModel.LoginSuccess = false;
                viewModel.Username = string.Empty;
                viewModel.Useremail = string.Empty;
                viewModel.Unnocupied();
                Application.Current.Shutdown();
            }
            else
            {
                viewModel.Unnocupied();
                MessageBox.Show("No se pudo cerrar sesión, inténtelo de nuevo", "Error",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Blocks on the warning, then opens the portal, then sets the flag that OnClosing reads
        /// during Shutdown.
        /// </summary>
        private void NoCompaniesMessage()
        {
            MessageBox.Show(
                "No se encontro ninguna empresa, es necesario contar con al menos una empresa antes de iniciar BriteVex Analiza.\r\nA continuación, será redirigido al portal web donde podrá crear una nueva empresa",
                "Sin empresas",
                MessageBoxButton.OK,
                MessageBoxImage.Warning
            );
            GoToMasterPortalCompanies();
            _showMessagecompaniesNoExists = true;
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Startup runs once the content has rendered. The header's sign-out is wired here with
        /// confirmation. The existing-session path returns early, so bwLogin runs only when
        /// HasSessionActive is false.
        /// </summary>
        private async void FWindow_ContentRendered(object? sender, EventArgs e)
        {
            if (Application.Current == null) return;

            AnalizaHeader.CloseSessionEvent += async (s, a) => await CloseSession(true);

            if (DataContext is not MainViewModel viewModel) return;

            viewModel.Busy("Iniciando sesión");
            var bwLogin = new BackgroundWorker();
            // GetUserCode runs on a thread-pool thread. RunWorkerCompleted is raised back on the
            // UI thread because RunWorkerAsync is called from it, which lets the handler touch the
            // view model.
            bwLogin.DoWork += (s, bwLoginArgs) =>
            {
                bwLoginArgs.Result = viewModel.LoginUser!.GetUserCode();
            };
            bwLogin.RunWorkerCompleted += async (s, bwLoginArgs) =>
            {
                // An error, a cancellation or anything other than a boxed true, such as false or
                // null, ends the application before identity or companies are loaded.
                if (bwLoginArgs.Error != null || bwLoginArgs.Cancelled || bwLoginArgs.Result is not true)
                {
                    viewModel.Unnocupied();
                    MessageBox.Show("No se pudo iniciar sesión correctamente, se cerrará la aplicación", "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown();
                    return;
                }

                // Uses the UserCode that GetUserCode obtained. Name and email are copied only if
                // an identity came back.
                viewModel.LoginSuccess = await viewModel.LoginUser!.GetIdentity(viewModel.LoginUser.UserCode);
                if (viewModel.LoginUser.IdentidadBritevex != null)
                {
                    viewModel.Username = viewModel.LoginUser.IdentidadBritevex.Name;
                    viewModel.Useremail = viewModel.LoginUser.IdentidadBritevex.Email;
                }

                if (!viewModel.LoginSuccess)
                {
                    MessageBox.Show("No se pudo iniciar sesión correctamente, se cerrará la aplicación", "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown();
                    return;
                }

                var hasCompaniesToProcess = await viewModel.LoadCompaniesAsync();
                if (hasCompaniesToProcess is false)
                {
                    this.NoCompaniesMessage();
                    return;
                }

                // Both sign-in paths use the same order: navigate, register recurring jobs, read
                // job status, queue a refresh, then clear the busy indicator.
                viewModel.RedirectToWithSecurityBrain();

                viewModel.AddRecurringJobs();
                await viewModel.GetStatusLoadFilesJob();
                viewModel.EnqueueRefreshOperation();
                viewModel.Unnocupied();
            };

            // An active session is taken to already carry IdentidadBritevex, so no login
            // round-trip is made.
            var hasSessionActive = await viewModel.LoginUser!.HasSessionActive();
            if (hasSessionActive)
            {
                viewModel.LoginSuccess = true;
                viewModel.Username = viewModel.LoginUser.IdentidadBritevex!.Name;
                viewModel.Useremail = viewModel.LoginUser.IdentidadBritevex.Email;
                
                var hasCompaniesToProcess = await viewModel.LoadCompaniesAsync();
                if (hasCompaniesToProcess is false)
                {
                    this.NoCompaniesMessage();
                    return;
                }

                viewModel.RedirectToWithSecurityBrain();

                viewModel.AddRecurringJobs();
                await viewModel.GetStatusLoadFilesJob();
                viewModel.EnqueueRefreshOperation();
                viewModel.Unnocupied();
                return;
            }

            bwLogin.RunWorkerAsync();
        }
        
        /// <summary>
        /// ShowTrayIcon is bound TwoWay to radNotifyIconAnaliza, so setting it here is what makes
        /// the icon appear before the balloon is shown.
        /// </summary>
        private void NotifyAnalizaIsRunInBackground()
        {
            if (DataContext is not MainViewModel viewModel) return;
            
            viewModel.NotifyIconViewModel.BalloonText = "La aplicación se está ejecutando en segundo plano";
            viewModel.NotifyIconViewModel.BalloonTitle = "¡Estamos pendientes!";
            ShowInTaskbar = false;
            if (viewModel.NotifyIconViewModel.ShowTrayIcon is false)
                viewModel.NotifyIconViewModel.ShowTrayIcon = true;
            radNotifyIconAnaliza.ShowBalloonTip(10);
        }

        private void FWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void radNotifyIconAnaliza_TrayIconMouseClick(object sender, MouseButtonEventArgs e)
        {
            // Only the release of a left click restores the window; the right button is left to
            // the tray context menu.
            if (e.ChangedButton != MouseButton.Left ||
                e.LeftButton != MouseButtonState.Released)
                return;

            ShowMainWindow();
        }

        private void ShowMainWindow()
        {
            // Activate brings the restored window to the foreground after it is put back in the
            // taskbar.
            WindowState = WindowState.Maximized;
            ShowInTaskbar = true;
            Activate();
        }

        private void VerGestorClick(object sender, RadRoutedEventArgs e)
        {
            ShowMainWindow();
        }

        private async void CerrarSesionClick(object sender, RadRoutedEventArgs e)
        {
            // The tray menu signs out without asking for confirmation.
            await CloseSession(false);
        }
    }
}
