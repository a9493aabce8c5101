// Stand-in for Telerik's RadNavigationViewItem: a WPF ListBoxItem (Content, IsSelected).
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadNavigationViewItem : ListBoxItem
{
}
