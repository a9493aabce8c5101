// Stand-in for Telerik's RadToggleSwitchButton: a WPF ToggleButton.
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls;

public class RadToggleSwitchButton : ToggleButton
{
}
