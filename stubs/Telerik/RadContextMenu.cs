// Stand-in for Telerik's RadContextMenu: a WPF ContextMenu.
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadContextMenu : ContextMenu
{
}
