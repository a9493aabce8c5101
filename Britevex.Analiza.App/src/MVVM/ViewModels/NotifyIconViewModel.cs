/*
 * Holds the bindable tray-icon settings, seeded from the constructor's application name and GUID
 * string, and rewrites the tooltip to show the SACI connection state. Every assignment goes
 * through the generated properties, so a bound tray icon refreshes on change.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public partial class NotifyIconViewModel(string applicationName, string uuidIcon) : ObservableObject
{
    [ObservableProperty]
    private bool _useNativeToolTip = true;

    [ObservableProperty]
    private int _popupShowDuration = 3000;

    [ObservableProperty]
    private string _balloonText;

    [ObservableProperty]
    private string _balloonTitle;

    [ObservableProperty]
    private string _tooltipText = applicationName;

    [ObservableProperty]
    private bool _showTrayIcon = true;

    [ObservableProperty]
    private Guid _guidItem = new Guid(uuidIcon);

    [ObservableProperty]
    private string _trayIconSource = "/Images/BritevexAnalizaIcon.ico";

    public void SetSaciStatus(bool isConnected)
    {
        var saciStatus = isConnected ? "Conectado" : "Desconectado";

        // Keeps only the first non-empty line, so repeated calls replace the status line instead
        // of stacking it: "App\r\nSACI: Conectado" becomes "App". This needs a tooltip with at
        // least one non-blank line.
        var baseTooltipText = TooltipText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0];
        TooltipText = $"{baseTooltipText}{Environment.NewLine}SACI: {saciStatus}";

        TrayIconSource = isConnected
            ? "/Images/BritevexAnalizaIcon.ico"
            : "/Images/BritevexAnalizaIcon.ico";
    }
}
