// Stand-in for Telerik's RadNotifyIcon: a tray icon done with Windows Forms' NotifyIcon, with a
// balloon, a text tooltip, a WPF context menu opened on right click, and TrayIconMouseClick raised per click.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Forms = System.Windows.Forms;

namespace Telerik.Windows.Controls;

public class RadNotifyIcon : FrameworkElement
{
    public static readonly DependencyProperty ShowTrayIconProperty =
        DependencyProperty.Register(nameof(ShowTrayIcon), typeof(bool), typeof(RadNotifyIcon),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadNotifyIcon)d)._notifyIcon.Visible = (bool)e.NewValue));

    public static readonly DependencyProperty BalloonTitleProperty =
        DependencyProperty.Register(nameof(BalloonTitle), typeof(string), typeof(RadNotifyIcon));

    public static readonly DependencyProperty BalloonTextProperty =
        DependencyProperty.Register(nameof(BalloonText), typeof(string), typeof(RadNotifyIcon));

    /// <summary>
    /// TooltipContent reaches the tray only as its ToString text on the Windows Forms icon, while
    /// Telerik's control shows it as WPF tooltip content.
    /// </summary>
    public static readonly DependencyProperty TooltipContentProperty =
        DependencyProperty.Register(nameof(TooltipContent), typeof(object), typeof(RadNotifyIcon),
            new PropertyMetadata(null, (d, e) => ((RadNotifyIcon)d)._notifyIcon.Text = e.NewValue?.ToString()));

    private readonly Forms.NotifyIcon _notifyIcon = new();

    public bool ShowTrayIcon { get => (bool)GetValue(ShowTrayIconProperty); set => SetValue(ShowTrayIconProperty, value); }
    public string BalloonTitle { get => (string)GetValue(BalloonTitleProperty); set => SetValue(BalloonTitleProperty, value); }
    public string BalloonText { get => (string)GetValue(BalloonTextProperty); set => SetValue(BalloonTextProperty, value); }
    public object TooltipContent { get => GetValue(TooltipContentProperty); set => SetValue(TooltipContentProperty, value); }
    public RadContextMenu TrayContextMenu { get; set; }

    public event MouseButtonEventHandler TrayIconMouseClick;

    public RadNotifyIcon()
    {
        Visibility = Visibility.Collapsed;
        // The tray shows the program's own icon.
        if (Environment.ProcessPath is string exe)
            _notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(exe);
        _notifyIcon.MouseClick += OnNotifyIconMouseClick;
        _notifyIcon.Visible = ShowTrayIcon;
        // Without this the icon stays in the tray after the program ends.
        Dispatcher.ShutdownStarted += (_, _) => _notifyIcon.Dispose();
    }

    public void ShowBalloonTip(int timeout)
    {
        _notifyIcon.ShowBalloonTip(timeout, BalloonTitle, BalloonText, Forms.ToolTipIcon.Info);
    }

    private void OnNotifyIconMouseClick(object sender, Forms.MouseEventArgs e)
    {
        MouseButton button = e.Button switch
        {
            Forms.MouseButtons.Right => MouseButton.Right,
            Forms.MouseButtons.Middle => MouseButton.Middle,
            _ => MouseButton.Left
        };
        TrayIconMouseClick?.Invoke(this, new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, button) { RoutedEvent = Mouse.MouseUpEvent, Source = this });

        if (button == MouseButton.Right && TrayContextMenu is not null)
        {
            TrayContextMenu.Placement = PlacementMode.MousePoint;
            TrayContextMenu.IsOpen = true;
        }
    }
}
