/*
 * Holds the tray icon settings bound by the view: a native tooltip with the application name, a
 * 3000 ms popup duration, an icon shown from the start, and an icon GUID taken from configuration.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public partial class NotifyIconViewModel : ObservableObject
{
    [ObservableProperty] private bool _useNativeToolTip;
    [ObservableProperty] private int _popupShowDuration;
    [ObservableProperty] private string _balloonText;
    [ObservableProperty] private string _balloonTitle;
    [ObservableProperty] private string _tooltipText;
    [ObservableProperty] private bool _showTrayIcon;
    [ObservableProperty] private Guid _guidItem;

    public NotifyIconViewModel(string applicationName, string uuidIcon)
    {
        PopupShowDuration = 3000;
        UseNativeToolTip = true;
        TooltipText = applicationName;
        ShowTrayIcon = true;
        // The Guid constructor throws if uuidIcon is null or badly formatted, so a missing or
        // malformed IconId setting fails construction.
        GuidItem = new Guid(uuidIcon);
    }
}
