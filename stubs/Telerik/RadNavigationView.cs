// Stand-in for Telerik's RadNavigationView: a WPF ListBox of navigation items with a PaneHeader
// shown above them (template in Themes/Generic.xaml).
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadNavigationView : ListBox
{
    public static readonly DependencyProperty PaneHeaderProperty =
        DependencyProperty.Register(nameof(PaneHeader), typeof(object), typeof(RadNavigationView));

    static RadNavigationView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(RadNavigationView), new FrameworkPropertyMetadata(typeof(RadNavigationView)));
    }

    public object PaneHeader { get => GetValue(PaneHeaderProperty); set => SetValue(PaneHeaderProperty, value); }

    protected override DependencyObject GetContainerForItemOverride() => new RadNavigationViewItem();

    protected override bool IsItemItsOwnContainerOverride(object item) => item is RadNavigationViewItem;
}
