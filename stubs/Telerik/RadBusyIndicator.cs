// Stand-in for Telerik's RadBusyIndicator: a WPF ContentControl that, while IsBusy, lays BusyContent over its
// content (template in Themes/Generic.xaml).
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

/// <summary>
/// Only IsBusy and BusyContent exist here; Telerik's control also has DisplayAfter,
/// BusyContentTemplate and more.
/// </summary>
public class RadBusyIndicator : ContentControl
{
    public static readonly DependencyProperty IsBusyProperty =
        DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator));

    public static readonly DependencyProperty BusyContentProperty =
        DependencyProperty.Register(nameof(BusyContent), typeof(object), typeof(RadBusyIndicator));

    static RadBusyIndicator()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(RadBusyIndicator), new FrameworkPropertyMetadata(typeof(RadBusyIndicator)));
    }

    public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    public object BusyContent { get => GetValue(BusyContentProperty); set => SetValue(BusyContentProperty, value); }
}
